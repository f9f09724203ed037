/*
 * Wraps a list of IRecord and raises OnAdded and OnRemoved with the affected record; the list
 * views use these events to create and destroy rows. Add also sets the record's Collection
 * back-reference.
 */
using System;
using System.Collections.Generic;
using ru.evrevex.durak;
using UnityEngine;

public class RecordCollection 
{
    public List<IRecord> records;

	public RecordCollection()
    {
        records = new List<IRecord>();

        // Empty handlers keep both events non-null, so they can be raised without checks.
        OnAdded += (args) => { };
        OnRemoved += (args) => { };
    }

    public event MainGameController.DChanged OnAdded;

    public event MainGameController.DChanged OnRemoved;

	#region IList implementation

	

	public IRecord this[int index] {
		get {
            return records[index];;
		}
		protected set {
            records[index] = value;
		}
	}

	#endregion

	#region ICollection implementation

	public void Add(IRecord g)
	{
        records.Add(g);
        g.Collection = this;
		OnAdded(g);
	}

	public int Count {
		get {
            return records.Count;
		}
	}

    public bool ContaiansByPlace(int place)
    {
        foreach (var r in records)
        {
            if (r.Place == place)
                return true;
        }
        return false;
    }

	/// <summary>
	/// Empties the list without raising OnRemoved, so any rows built for these records stay.
	/// </summary>
	public void Clear()
	{
        records.Clear();
	}

	public bool Contains (IRecord item)
	{
        return records.Contains(item);
	}

	public void CopyTo (IRecord[] array, int arrayIndex)
	{
        records.CopyTo(array,arrayIndex);
	}

    /// <summary>
    /// OnRemoved fires for every record while the list is still intact; only after that is the list
    /// emptied.
    /// </summary>
    public void RemoveAll()
    {
        foreach (var r in records)
        {
            OnRemoved(r);
        }
        while (records.Count > 0)
        {
            records.Remove(records[0]);
        }
    }

	public virtual void Remove (IRecord item)
	{
        records.Remove(item);
		OnRemoved(item);
	}

    public virtual void RemoveAt(int index)
    {
        // The record is read before removal so the handler receives it.
        var g = records[index];
        records.RemoveAt(index);
        this.OnRemoved(g);
    }

	public bool IsReadOnly {
		get {
			return true;
		}
	}

	#endregion

	#region IEnumerable implementation
	
	public System.Collections.IEnumerator GetEnumerator ()
	{
		return records.GetEnumerator();
	}

	#endregion
}
