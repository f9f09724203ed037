/*
 * Keeps a list of IMessage items as a Unity component and raises OnAdded or OnRemoved with the
 * affected message wrapped in a one-element array. The constructor gives both events empty
 * handlers, so raising them never hits a null delegate. RemoveAll raises OnRemoved once per
 * message, then clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ru.evrevex.durak
{
	public class MessageCollection : MonoBehaviour {

		public List<IMessage> messages = new List<IMessage>();

		public event MainGameController.DChanged OnAdded;
		public event MainGameController.DChanged OnRemoved;

		public MessageCollection() {
			OnAdded += delegate(object[] args) {};
			OnRemoved += delegate(object[] args) {};
		}

		public IMessage this[int index] {
			get { return messages[index]; }
			// Only subclasses can replace an item, and replacing one raises no event.
			protected set { messages[index] = value; }
		}
		
		public int Count(){
			return messages.Count;
		}
		
		/// <summary>
		/// The item is added before OnAdded fires, so handlers already find it in messages.
		/// </summary>
		public void Add(IMessage m) {
			messages.Add(m);
			this.OnAdded(new object[]{m});
		}
		
		/// <summary>
		/// OnRemoved fires even when m was not in the list.
		/// </summary>
		public void Remove(IMessage m) {
			messages.Remove(m);
			this.OnRemoved(new object[]{m});
		}

		private void Clear() {
			this.messages.Clear();
		}
		
		public virtual void RemoveAll() {
			for (int i=0; i<this.messages.Count; i++){
				this.OnRemoved(new object[]{this.messages[i]});
			}
			this.Clear();
		}

	}
	
}
