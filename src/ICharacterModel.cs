/// <summary>
/// Character appearance settings written as untyped values, plus a readable and writable config.
/// </summary>
public interface ICharacterModel { 
	object hairStyle { set; }
	object	hatStyle { set; }
	
	object	hairColor { set; }
	object	skinColor { set; }

	object	handed { set; }
	object	clothes { set; }
	object	config
	{
		[Boo.Lang.DuckTyped]
		get;
		set;
	}
	
}
