/// <summary>
/// Event with one typed payload, which holds default(T) when left out.
/// </summary>
public class GameEvent<T> : GameEvent {


	//数据类型
	public T data{ 
		get ;
		protected set;
	}

	public GameEvent(string type,T data = default(T)):base(type){
		
		this.data = data;

	}

}
