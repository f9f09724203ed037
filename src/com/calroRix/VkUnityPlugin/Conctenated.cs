/*
 * A singly linked node that holds one element and a link to the next node, which is null at the
 * end.
 */
namespace com.calroRix.VkUnityPlugin
{
	public class Conctenated<T>
	{
		public Conctenated(T element)
		{
			this.Element = element;
		}

		public T Element { get; set; }

		public Conctenated<T> NextElement { get; set; }
	}
}
