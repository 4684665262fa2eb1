/*
 * Trigger handler on a character's foot collider. Entering or leaving objects tagged "Water" plays
 * a sound and switches the character's water state; "Grass" switches it without a sound. It then
 * runs each OnEvent on the touched object that is flagged for step-on enter or exit, passing an
 * empty string. Player-only events run only when the direct parent's MyCharacterController is the
 * player.
 */
using UnityEngine;

/// <summary>足のColliderのスクリプト</summary>
public class SoleCollider : MonoBehaviour {
    private MyCharacterController chara;    // キャラクターのスクリプト

    private void Start(){
        // Searches this object and its ancestors, so the controller may sit above the direct
        // parent.
        chara = gameObject.GetComponentInParent<MyCharacterController>();
    }

    private void OnTriggerEnter2D(Collider2D collider){
        // 水に入ったとき
        if (collider.gameObject.tag == "Water"){
            SoundManager.Instance.PlaySE("water01c");
            chara.SetWater(true);
        }

        if (collider.gameObject.tag == "Grass"){
            chara.SetWater(true);
        }

        // 足が当たった時
        OnEvent[] events = collider.gameObject.GetComponents<OnEvent>();
        for (int i = 0; i < events.Length; i++){
            if (events[i].isStepOnEnter){
                if (!events[i].isPlayerOnly){
                    events[i].Action(string.Empty);
                }else if (transform.parent.GetComponent<MyCharacterController>().isPlayer){
                    events[i].Action(string.Empty);
                }
            }
            
        }


        
    }

    private void OnTriggerExit2D(Collider2D collider){
        // 水から出た時
        if (collider.gameObject.tag == "Water"){
            SoundManager.Instance.PlaySE("water01c");
            chara.SetWater(false);
        }

        if (collider.gameObject.tag == "Grass"){
            chara.SetWater(false);
        }


        // 足が離れた時
        OnEvent[] events = collider.gameObject.GetComponents<OnEvent>();
        for (int i = 0; i < events.Length; i++)
        {
            // Same rules as on enter, gated by isStepOnExit instead.
            if (events[i].isStepOnExit)
            {
                if (!events[i].isPlayerOnly)
                {
                    events[i].Action(string.Empty);
                }
                else if (transform.parent.GetComponent<MyCharacterController>().isPlayer)
                {
                    events[i].Action(string.Empty);
                }
            }

        }

    }
}
