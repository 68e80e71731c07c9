/// <summary>
/// A serializable pair of hair and hat style strings whose Equals compares both fields by value
/// rather than by reference.
/// </summary>
[System.Serializable]
public class HeadConfig {
	public HeadConfig( string hairStyle, string hatStyle ){
		this.hairStyle = hairStyle;
		this.hatStyle = hatStyle;
	}
	
	public string hairStyle;
	public string hatStyle;
	
	public override bool Equals (object obj)
	{
		
		HeadConfig c = obj as HeadConfig;
		
		if(c != null){
			return hairStyle == c.hairStyle && hatStyle == c.hatStyle;
			
		}else{
			return false;
			
		}
	}
}
