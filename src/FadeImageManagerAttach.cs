/*
 * Fades the object it is attached to by having iTween.ValueTo call a named method on this object
 * with the current value at each step. SetValue writes that alpha into any Image or Text, and into
 * the first shared material of any MeshRenderer. Unless isParentOnly is set, it also does this for
 * every descendant. The other callbacks each handle one kind of component. Most of them keep the
 * existing RGB, but SetValueDestroy and SetMaterialValue overwrite it.
 */
using UnityEngine;
using UnityEngine.UI;

//イベントにアタッチして使うフェードマネージャー
//SingletonMonoBehaviourじゃないほう
public class FadeImageManagerAttach : MonoBehaviour
{
    /// <summary>
    /// When true, only this object's own components are faded, not its children.
    /// </summary>
    public bool isParentOnly;

    /// <summary>
    /// Fixed one-second fade from fully transparent to opaque.
    /// </summary>
    void FadeIn()
    {
        iTween.ValueTo(gameObject,
        iTween.Hash("from", 0f, "to", 1f, "time", 1f, "onupdate", "SetValue"));
    }

    void FadeOut()
    {
        iTween.ValueTo(gameObject,
        iTween.Hash("from", 1f, "to", 0f, "time", 1f, "onupdate", "SetValue"));
    }

    /// <summary>
    /// Direction comes from the from and to values only. This overload and the one below pass the
    /// same arguments to iTween.
    /// </summary>
    public void FadeIn(float from, float to, float time)
    {
        iTween.ValueTo(gameObject,
        iTween.Hash("from", from, "to", to, "time", time, "onupdate", "SetValue"));
    }

    public void FadeOut(float from, float to, float time)
    {
        iTween.ValueTo(gameObject,
        iTween.Hash("from", from, "to", to, "time", time, "onupdate", "SetValue"));
    }

    /// <summary>
    /// The string "SetValue" in the tween hashes must match this method's name for iTween to find
    /// it.
    /// </summary>
    void SetValue(float alpha)
    {
        if (gameObject.GetComponent<Image>())
        {
            Color tempColor = gameObject.GetComponent<Image>().color;
            gameObject.GetComponent<Image>().color = new Color(tempColor.r, tempColor.g, tempColor.b, alpha);
        }
        if (gameObject.GetComponent<Text>())
        {
            Color tempColor = gameObject.GetComponent<Text>().color;
            gameObject.GetComponent<Text>().color = new Color(tempColor.r, tempColor.g, tempColor.b, alpha);
        }
        if (gameObject.GetComponent<MeshRenderer>())
        {
            // sharedMaterials changes the material asset itself, so every renderer that uses it
            // changes too.
            Color tempColor = gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].color;
            gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].SetColor("_Color", new Color(tempColor.r, tempColor.g, tempColor.b, alpha));
        }
        if (!isParentOnly)
        {
            SetValueChild(gameObject, alpha);
        }
    }

    /// <summary>
    /// Walks all descendants depth-first and applies the same three component checks to each one.
    /// </summary>
    void SetValueChild(GameObject obj, float alpha)
    {
        if (obj.transform.childCount > 0)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                Transform child = obj.transform.GetChild(i);
                if (child.gameObject.GetComponent<Image>())
                {
                    Color tempColor = child.gameObject.GetComponent<Image>().color;
                    child.gameObject.GetComponent<Image>().color = new Color(tempColor.r, tempColor.g, tempColor.b, alpha);
                }
                if (child.gameObject.GetComponent<Text>())
                {
                    Color tempColor = child.gameObject.GetComponent<Text>().color;
                    child.gameObject.GetComponent<Text>().color = new Color(tempColor.r, tempColor.g, tempColor.b, alpha);
                }
                if (child.gameObject.GetComponent<MeshRenderer>())
                {
                    Color tempColor = child.gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].color;
                    child.gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].SetColor("_Color", new Color(tempColor.r, tempColor.g, tempColor.b, alpha));
                }
                if (child.gameObject.transform.childCount > 0)
                {
                    SetValueChild(child.gameObject, alpha);
                }
            }
        }
    }

    //FadeOutしてからdestroy
    public void FadeOutDestroy()
    {
        iTween.ValueTo(gameObject,
        iTween.Hash("from", 1f, "to", 0f, "time", 1f, "onupdate", "SetValueDestroy"));
    }

    void SetValueDestroy(float alpha)
    {
        // Needs an Image on the object and forces its RGB to white. The tween ends at 0, so the
        // final step destroys the object.
        gameObject.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
        if (alpha <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void FadeInMaterial(float time)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "onupdate", "SetMaterialValue"));
    }

    void SetMaterialValue(float alpha)
    {
        // Writes alpha into all four channels, so the material goes from transparent black to
        // opaque white. At 0.5 it is half-transparent mid grey.
        gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].SetColor("_Color", new Color(alpha, alpha, alpha, alpha));
    }

    public void FadeInCanvas(float time)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "onupdate", "SetCanvasValue"));
    }

    /// <summary>
    /// Covers every Image and Text in the subtree, including this object. GetComponentsInChildren
    /// skips inactive objects by default.
    /// </summary>
    void SetCanvasValue(float alpha)
    {
        // Image
        for (int i = 0; i < gameObject.GetComponentsInChildren<Image>().Length; i++)
        {
            Image searchImage = gameObject.GetComponentsInChildren<Image>()[i];
            searchImage.color = new Color(searchImage.color.r, searchImage.color.g, searchImage.color.b, alpha);
        }
        // Text
        for (int i = 0; i < gameObject.GetComponentsInChildren<Text>().Length; i++)
        {
            Text searchText = gameObject.GetComponentsInChildren<Text>()[i];
            searchText.color = new Color(searchText.color.r, searchText.color.g, searchText.color.b, alpha);
        }
    }
}
