/*
 * Rescales the pointer position before the standard UI raycast, so a tap at x 1080 on a 1080-wide
 * canvas becomes 540; the changed position stays on eventData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// タップ座標をキャンバス（540x960）に正規化させたRaycasterクラスです
/// </summary>
public class CustomGraphicRaycaster : GraphicRaycaster {

    public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {
        eventData.position = new Vector2(eventData.position.x * (540f / GetComponent<RectTransform>().sizeDelta.x),
            eventData.position.y * (960f / GetComponent<RectTransform>().sizeDelta.y));

        base.Raycast(eventData, resultAppendList);
    }

}
