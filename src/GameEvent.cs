/// <summary>
/// Base event that holds a string type, set by the constructor or by subclasses.
/// </summary>
public class GameEvent{

	public string type{ 
		get ;
		protected set;
	}

	public GameEvent(string type){
		this.type = type;
	}


}
