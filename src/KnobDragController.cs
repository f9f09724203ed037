/*
 * Lets a slider knob be dragged horizontally between a row of point transforms and snaps it to the
 * nearest point on release. Drag start, move and end are reported to the ISliderController, and
 * the end report includes the snapped point's index. The edge points can be narrowed with
 * SetLeftEdge and SetRightEdge so the knob cannot pass them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KnobDragController : MonoBehaviour, IDragHandler,IEventSystemHandler,IBeginDragHandler,IEndDragHandler  {

	public ISliderController controller;
	public Transform[] points;
	Vector3 leftEdge;
	Vector3 rightEdge;
	int leftIndexEdgePoint,rightIndexEdgePoint;

	/// <summary>
	/// Defaults the limits to the first and last points; this assumes points are ordered left to
	/// right.
	/// </summary>
	void Start () {
		leftEdge = points[0].localPosition;
		rightEdge = points[points.Length-1].localPosition;
		leftIndexEdgePoint = 0;
		rightIndexEdgePoint = points.Length-1;
	}



	void Update () {
		
	}

	public void OnBeginDrag(PointerEventData eventData) {
		controller.KnobDragStart ();
	}
	public void OnDrag(PointerEventData eventData) {
		SetDraggedPosition(eventData);
		controller.KnobDrag ();
	}
	public void OnEndDrag(PointerEventData eventData) {
		Transform nearestPoint = FindNearestPoint (transform.position);
		transform.position = nearestPoint.position;
		nearestPoint.GetComponentInChildren<ShowMessage>().InitScaleShow();
		// The index comes from the point's name after '_', minus one, so a name ending "_3"
		// reports 2.
		controller.KnobDragEnd (this,int.Parse(nearestPoint.name.Split('_')[1])-1);

	}

	/// <summary>
	/// Follows the pointer's x only. The local x is then compared with the edge points and clamped
	/// to the edge point's world position.
	/// </summary>
	private void SetDraggedPosition(PointerEventData data) {
		transform.position = new Vector3 (data.position.x, transform.position.y, transform.position.z);

		if(GetComponent<RectTransform> ().localPosition.x<= leftEdge.x){
			transform.position = points[leftIndexEdgePoint].position;
			return;
		}
		if(GetComponent<RectTransform> ().localPosition.x >= rightEdge.x){
			transform.position = points[rightIndexEdgePoint].position;
			return;
		}
	}
		
	/// <summary>
	/// Compares world-space distances and keeps the first point at the smallest distance.
	/// </summary>
	Transform FindNearestPoint(Vector3 knobPos){
		float curMinimumDistance = float.PositiveInfinity;
		Vector3 currentNearestPos = knobPos;
		Transform nearestPoint = null;
		foreach (var nearestPositionDefinition in points) {
			float distance = Vector3.Distance (nearestPositionDefinition.position, currentNearestPos);
			if (distance < curMinimumDistance) {
				curMinimumDistance = distance;
				nearestPoint = nearestPositionDefinition;
			}
		}

		return nearestPoint;
	}

	public void SetPoint(int indexPoint){
		transform.position = points [indexPoint].position;
		points [indexPoint].GetComponentInChildren<ShowMessage> ().InitScaleShow ();
	}

	/// <summary>
	/// Sets the lowest reachable point, used by SetDraggedPosition.
	/// </summary>
	public void SetLeftEdge(int leftIndexEdgePoint){
		leftEdge = points[leftIndexEdgePoint].localPosition;
		this.leftIndexEdgePoint = leftIndexEdgePoint;
	}

	public void SetRightEdge(int rightIndexEdgePoint){
		rightEdge = points[rightIndexEdgePoint].localPosition;
		this.rightIndexEdgePoint = rightIndexEdgePoint;
	}
}
