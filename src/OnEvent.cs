/*
 * An event on a room object. Action starts, through the room's CutScene, the first of its cut
 * scenes whose item and flag conditions hold. The player checks it from the sides it allows,
 * steps on it, or, for a trigger event, walks the player's body into or out of it.
 */
using UnityEngine;

public class OnEvent : MonoBehaviour
{
    // 調べられる向き
    public bool left;
    public bool right;
    public bool top;
    public bool bottom;

    public bool isOnTriggerEnter;   // プレイヤーの体が入った時に起動
    public bool isOnTriggerExit;    // プレイヤーの体が出た時に起動
    public bool isStepOnEnter;      // 足が乗った時に起動
    public bool isStepOnExit;       // 足が離れた時に起動
    public bool isPlayerOnly;       // 足のイベントをプレイヤーだけで起動

    // オブジェクトの表示フラグ(-1で非表示、-2で表示)
    public string confirmFlag = string.Empty;
    public bool isPositionSave;

    // カットシーンごとの起動条件
    public string[] cutSceneName;
    public string[] itemName;       // 使うアイテム(空ならアイテムなし)
    public string[] flagName;       // 空ならフラグ条件なし
    public int[] flagValue;

    /// <summary>
    /// Starts the first cut scene whose itemName equals equipItem and whose flag condition holds,
    /// and returns false when none does.
    /// </summary>
    public bool Action(string equipItem)
    {
        for (int i = 0; i < cutSceneName.Length; i++)
        {
            if (cutSceneName[i] != string.Empty && itemName[i] == equipItem &&
                (flagName[i] == string.Empty || SingletonMonoBehaviour<FlagManager>.Instance.flags[flagName[i]] == flagValue[i]))
            {
                GameObject.Find("CutScene").GetComponent<CutScene>().SetStart(cutSceneName[i]);

                return true;
            }
        }

        return false;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (isOnTriggerEnter && collider.GetComponent<BodyCollider>() && collider.transform.parent.GetComponent<MyCharacterController>().isPlayer)
        {
            Action(string.Empty);
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (isOnTriggerExit && collider.GetComponent<BodyCollider>() && collider.transform.parent.GetComponent<MyCharacterController>().isPlayer)
        {
            Action(string.Empty);
        }
    }
}
