/*
 * Turns a pointer press, drag and release into a drag gesture, drawn as a start point, a handle
 * and a line between them, and reports each drag as a distance and an angle. The pointer handlers
 * show or hide the visuals and pass on to the Simulate methods. Those methods hold the actual
 * logic and can be called directly with screen positions or deltas to raise the same events
 * without input.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragAreaControl : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [HideInInspector]
    public UnityEvent onPointerDown = new UnityEvent();
    public DragEvent onDrag = new DragEvent();
    [HideInInspector]
    public UnityEvent onPointerUp = new UnityEvent();

    public Canvas canvas;
    public Transform startPointImageT;
    public Transform handleImageT;
    public RectTransform lineImageRectT;

    public class DragEvent : UnityEvent<float, float> { }

    void Start()
    {
        startPointImageT.gameObject.SetActive(false);
        handleImageT.gameObject.SetActive(false);
        lineImageRectT.gameObject.SetActive(false);
    }


    void Update()
    {
        
    }


    public void SimulatePointerDown(Vector2 startPos)
    {
        startPointImageT.position = startPos;

        handleImageT.position = startPos;

        lineImageRectT.position = startPos;
        // A height of zero keeps the line invisible until the first drag.
        lineImageRectT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);

        onPointerDown.Invoke();
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        startPointImageT.gameObject.SetActive(true);
        handleImageT.gameObject.SetActive(true);
        lineImageRectT.gameObject.SetActive(true);

        SimulatePointerDown(eventData.position);
    }


    public void SimulateDrag(Vector2 delta)
    {
        //拖拽
        handleImageT.position += new Vector3(delta.x, delta.y, 0);

        //根据拖拽位置计算力的位置
        lineImageRectT.position = Vector3.Lerp(startPointImageT.position, handleImageT.position, 0.5f); 

        //根据拖拽位置计算角度
        Vector3 v = startPointImageT.position - handleImageT.position;
        // Vector3.Angle is unsigned, from 0 to 180, and v points from the handle back to the
        // start, so the sign is flipped when the handle is left of the start; dragging straight
        // down gives 0.
        float angle = Vector3.Angle(startPointImageT.up, v);
        if (handleImageT.position.x < startPointImageT.position.x)
        {
            angle = -angle;
        }
        lineImageRectT.eulerAngles = new Vector3(0, 0, angle); 

        //根据拖拽位置计算力的大小
        float distance = Vector3.Distance(startPointImageT.position, handleImageT.position);
        lineImageRectT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, distance / canvas.scaleFactor);


        onDrag.Invoke(distance, angle);
    }

    public void OnDrag(PointerEventData eventData)
    {
        SimulateDrag(eventData.delta);
    }


    public void SimulatePointerUp()
    {
        onPointerUp.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        startPointImageT.gameObject.SetActive(false);
        handleImageT.gameObject.SetActive(false);
        lineImageRectT.gameObject.SetActive(false);

        SimulatePointerUp();
    }
}
