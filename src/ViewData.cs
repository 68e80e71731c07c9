/*
 * One navigation stack entry: a scene id and the data handed to that scene.
 */
using System;

[Serializable]
internal class ViewData
{
	public string sceneId;
	
	public object sceneData;
	
	public ViewData(string sceneId, object sceneData)
	{
		this.sceneId = sceneId;
		this.sceneData = sceneData;
	}
}
