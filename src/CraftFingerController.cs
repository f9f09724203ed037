/*
 * Routes Unity pointer and drag events for a card to its CardView, gated by the view's
 * isActiveToDrag and isActiveToHover flags and by the object's tag ("MyHand" or "Table"). A hand
 * card follows the pointer only while the pointer stays inside the rectangle spanned by the table
 * view's two edge markers. Leaving that rectangle mid-drag ends the drag and detaches the card
 * from the current pointer. specialDraging marks a drag in progress, so DragStart runs once per
 * drag, and EndDrag or PointerUp clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CraftFingerController : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler, IDropHandler
{

	/// <summary>
	/// True from the first in-area OnDrag until the drag ends; it keeps DragStart and the
	/// bring-to-front step to one call per drag and limits the out-of-area branch to drags that
	/// actually started.
	/// </summary>
	public bool specialDraging = false;

	public void OnBeginDrag(PointerEventData eventData)
	{
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (this.GetComponent<CardView>().isActiveToDrag && this.gameObject.tag == "MyHand" && this.InTableArea(eventData.position))
		{
			if (!this.specialDraging)
			{
				// The last sibling is drawn over the other children, so the dragged card renders
				// on top.
				base.transform.SetAsLastSibling();
				this.GetComponent<CardView>().DragStart();
			}
			this.specialDraging = true;
			this.SetDraggedPosition(eventData);
		}
		else if (this.specialDraging)
		{
			// Ends the drag as if it were released, then clears the event data so this object is
			// no longer the pointer's drag target.
			this.OnEndDrag(eventData);
			eventData.dragging = false;
			eventData.pointerDrag = null;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (this.GetComponent<CardView>().isActiveToDrag && this.gameObject.tag == "MyHand")
		{
			this.specialDraging = false;
			this.GetComponent<CardView>().EndDrag(eventData.position);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Release is also handled for cards that only allow hover, but it is passed on only for
		// hand cards released inside the table area.
		if (this.GetComponent<CardView>().isActiveToDrag || this.GetComponent<CardView>().isActiveToHover)
		{
			if (this.gameObject.tag == "MyHand" && this.InTableArea(eventData.position))
			{
				this.specialDraging = false;
				this.GetComponent<CardView>().PointerUp(eventData.position);
			}
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (this.GetComponent<CardView>().isActiveToHover)
		{
			if (this.gameObject.tag == "MyHand")
			{
				// Makes this hand card the current pointer's drag object, so drag events go to it
				// as soon as the pointer enters.
				eventData.pointerDrag = this.gameObject;
				this.GetComponent<CardView>().PointerEnter("hand");
			}
			else if (this.gameObject.tag == "Table")
			{
				this.GetComponent<CardView>().PointerEnter("table");
			}
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (this.GetComponent<CardView>().isActiveToHover)
		{
			if (this.gameObject.tag == "MyHand")
			{
				// A hand card reports exit only when the pointer is outside the table area.
				if (!this.InTableArea(eventData.position))
				{
					this.GetComponent<CardView>().PointerExit("hand");
				}
			}
			else if (this.gameObject.tag == "Table")
			{
				this.GetComponent<CardView>().PointerExit("table");
			}
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
	}

	private void SetDraggedPosition(PointerEventData data)
	{
		base.transform.position = data.position;
	}

	private bool InTableArea(Vector2 cardPos)
	{
		// edgePosition[0] is the top-left corner and edgePosition[1] the bottom-right. With edges
		// at (100,500) and (900,200), point (400,300) is inside, while (400,600) fails the upper y
		// test.
		return (cardPos.x >= this.GetComponent<CardView>().tableView.edgePosition[0].transform.position.x && cardPos.x <= this.GetComponent<CardView>().tableView.edgePosition[1].transform.position.x && cardPos.y <= this.GetComponent<CardView>().tableView.edgePosition[0].transform.position.y && cardPos.y >= this.GetComponent<CardView>().tableView.edgePosition[1].transform.position.y);
	}
}
