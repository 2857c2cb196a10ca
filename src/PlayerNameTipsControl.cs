/*
 * Tips page that hides itself when clicked anywhere on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PlayerNameTipsControl : PageControl, IPointerClickHandler
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Hide();
    }
}
