/// <summary>
/// A reference from one entity's component to another entity, saved by the entity's name.
/// </summary>
public interface IEntityWrapper
{
	UnityEngine.GameObject entity { get; set; }
}
