using System;
using UnityEngine;

/// <summary>
/// Builds the court of a venue: the background picture (backgroundBitmap, showing end1Texture; the
/// players' other end is end2Texture), the net, and the two blurred pictures blur1 and blur2 (blur1
/// shown first). onDisplayCreated carries true once they are made, false when the venue's pictures
/// could not be loaded. dispose destroys what was built; the fields keep their values, so a caller may
/// still release the parts.
/// </summary>
[Serializable]
public class CourtBackgroundCreator
{
	public VenueConfig venue;
	public Signal1 onDisplayCreated;
	public Renderer backgroundBitmap;
	public GameObject net;
	public Texture2D end1Texture;
	public Texture2D end2Texture;
	public GameObject blur1;
	public GameObject blur2;
	public Texture blur1Texture;
	public Texture blur2Texture;

	public CourtBackgroundCreator(VenueConfig venue)
	{
		this.venue = venue;
		onDisplayCreated = new Signal1(typeof(bool));
	}

	public virtual void createDisplays()
	{
		end1Texture = Resources.Load(venue.display1, typeof(Texture2D)) as Texture2D;
		end2Texture = Resources.Load(venue.display2, typeof(Texture2D)) as Texture2D;
		if (!end1Texture || !end2Texture)
		{
			onDisplayCreated.dispatch(false);
			return;
		}
		backgroundBitmap = new GameObject("courtBackground").AddComponent<MeshRenderer>();
		backgroundBitmap.material.mainTexture = end1Texture;
		net = new GameObject("courtNet");
		blur1Texture = blurred(end1Texture);
		blur2Texture = blurred(end2Texture);
		blur1 = overlay("courtBlur1", blur1Texture);
		blur2 = overlay("courtBlur2", blur2Texture);
		blur2.SetActive(false);
		onDisplayCreated.dispatch(true);
	}

	/// <summary>
	/// The blurred copy of an end's picture, at a quarter of its size.
	/// </summary>
	private static Texture blurred(Texture2D texture)
	{
		return new Texture2D(Math.Max(1, texture.width / 4), Math.Max(1, texture.height / 4)) { name = texture.name + "Blur" };
	}

	private static GameObject overlay(string name, Texture texture)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>().material.mainTexture = texture;
		return go;
	}

	public virtual void dispose()
	{
		if (backgroundBitmap) UnityEngine.Object.Destroy(backgroundBitmap.gameObject);
		if (net) UnityEngine.Object.Destroy(net);
		if (blur1) UnityEngine.Object.Destroy(blur1);
		if (blur2) UnityEngine.Object.Destroy(blur2);
	}
}
