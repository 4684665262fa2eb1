/*
 * Receives UI events for an on-screen controller button. It implements many EventSystems handler
 * interfaces, most of which only log or do nothing. Releasing the pointer tells the attached
 * MyCharacterController to stop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// オブジェクトをタブする機能を有効にするクラス
/// </summary>
public class GameControllerButton : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler, IBeginDragHandler, ICancelHandler, IDeselectHandler, IDragHandler, IDropHandler, IEndDragHandler, IInitializePotentialDragHandler, IMoveHandler, IScrollHandler, ISelectHandler, ISubmitHandler
{
    public string Direction;
    public MyCharacterController controller;

    /// <summary>
    /// Press, enter and exit are received but have no effect.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// EventSystems sends pointer-up to the object that received the press, so releasing anywhere
    /// after pressing this button calls StopReady.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("OnPointerUp");
        controller.StopReady();
    }

    /// <summary>
    /// This handler and the ones after it only log their own name.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");
    }

    public void OnCancel(BaseEventData eventData)
    {
        Debug.Log("OnCancel");
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Debug.Log("OnDeselect");
    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("OnDrag");
    }

    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("OnDrop");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("OnEndDrag");
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        Debug.Log("OnInitializePotentialDrag");
    }

    public void OnMove(AxisEventData eventData)
    {
        Debug.Log("OnMove");
    }

    public void OnScroll(PointerEventData eventData)
    {
        Debug.Log("OnScroll");
    }

    public void OnSelect(BaseEventData eventData)
    {
        Debug.Log("OnSelect");
    }

    public void OnSubmit(BaseEventData eventData)
    {
        Debug.Log("OnSubmit");
    }
}
