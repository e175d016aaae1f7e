/// <summary>
/// 两个数据类型
/// </summary>
public class GameEvent<T,U> : GameEvent{

	//数据类型1
	public T first{ 
		get ;
		protected set;
	}
	//数据类型2
	public U second{ 
		get ;
		protected set;
	}


	/// <summary>
	/// Both payloads may be left out, in which case they hold default(T) and default(U).
	/// </summary>
	public GameEvent(string type,T first = default(T),U second = default(U)):base(type){

		this.first = first;
		this.second = second;
	}

}
