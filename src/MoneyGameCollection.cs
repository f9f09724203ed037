using System.Collections.Generic;

using ru.evrevex.durak;

//Коллекция комнат
//В основном используется для отображения списка комнат в ГУИ

public class MoneyGameCollection
{
	/// <summary>
	/// Room models in arrival order; the indexer and the GetEnumerator below both read this list
	/// directly.
	/// </summary>
	public List<IMoneyGame> games = new List<IMoneyGame> ();

	public event MainGameController.DChanged OnAdded;
	
	public event MainGameController.DChanged OnRemoved;
	
	public MoneyGameCollection()
	{
		// Empty handlers keep OnAdded and OnRemoved non-null, so Add and the Remove methods can
		// raise them without a null check.
		OnAdded +=((object[] args) =>
		         {}
		         );
		
		OnRemoved +=((object[] args) =>
		           {}
		           );
	}

	//список моделей для отображения в списке
	public IMoneyGame this[int index] 
	{
		get 
		{
			return games[index];
		}
		
		protected set 
		{
			games[index] = value;
		}
	}
	
	//Добавление новой комнаты в список
	public void Add(IMoneyGame g) 
	{
		games.Add(g);
		// The back-reference is set before OnAdded is raised, so handlers already see the model
		// linked to this collection.
		g.Collection = this;
		
		OnAdded(g);
	}

	//Счетчик всех комнат, которые есть в коллекции
	public int Count {
		get {
			return games.Count;
		}
	}
	
	//обновление числа игроков в модели 
	public void SetCountPlayers(string id, int count)
	{
		foreach (IMoneyGame g in games) 
		{
			if (g.Id == id) 
			{
				g.CountPlayers = count;
				
				break;
			}
		}
	}
	
	public void RefreshMoneyGame(int index, int cost, int count)
	{
		games[index].CountPlayers = count;
	}
	
	//Проверка наличия уникального идентификатора в коллекции
	public bool IsAdded(string id) 
	{
		foreach (IMoneyGame g in games) 
		{
			if (g.Id == id) 
			{
				return true;
			}
		}

		return false;
	}
	
	//возвращает модель комнаты по уник ид.
	public IMoneyGame GetItemById(string id) 
	{
		foreach (IMoneyGame g in games) 
		{
			if (g.Id == id) 
			{
				return g;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Clears without raising OnRemoved; use RemoveAll when listeners must be told.
	/// </summary>
	public void Clear() 
	{
		games.Clear();
	}
	
	public bool Contains(IMoneyGame item) 
	{
		return games.Contains(item);
	}
	
	public void CopyTo(IMoneyGame[] array, int arrayIndex) 
	{
		games.CopyTo(array, arrayIndex);
	}
	
	//Удаление комнаты из списка моделей по IMoneyGame
	public virtual void Remove(IMoneyGame item) 
	{
		games.Remove(item);
		
		// Raised even when the item was not in the list.
		OnRemoved(item);
	}

	//Удаление списка комнат из списка моделей
	public virtual void RemoveAll()
	{
		for (int i = 0; i < games.Count; i++) 
		{
			// Every item is announced while the list is still full; the list is emptied only
			// afterwards.
			OnRemoved(games[i]);
		}
		
		Clear();
	}
	
	//Удаление комнаты из списка моделей по уникальному идентификатору
	public virtual void RemoveById(string id) 
	{
		foreach (IMoneyGame g in games) 
		{
			if (g.Id == id) 
			{
				Remove(g);
				
				// Stops right after Remove, because changing the list would break this foreach on
				// its next step.
				break;
			}
		}
	}
	
	//Удаление одного элемента модели комнаты
	public virtual void RemoveAt(int index) 
	{
		IMoneyGame g = games[index];
		
		games.RemoveAt(index);
		
		OnRemoved(g);
	}

	/// <summary>
	/// Lets foreach walk the rooms; the items come back as object and are cast by the loop variable
	/// type.
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator () 
	{
		return games.GetEnumerator();
	}
}
