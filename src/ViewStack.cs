/*
 * Keeps navigation history as a list of ViewData whose last element is the current view; push,
 * pop, replace and popTo change it, and the getters read from the end. ensureLength only logs an
 * exception when the stack is too short, so the indexing after it still runs on the short list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ViewStack
{
	private System.Collections.Generic.List<ViewData> stack;
	
	public ViewStack()
	{
		this.stack = new System.Collections.Generic.List<ViewData>();
	}
	
	public virtual void pushView(string sceneId, object sceneData)
	{
		this.stack.Add(new ViewData(sceneId, sceneData));
		App.Instance().log("Push : " + sceneId);
	}
	
	public virtual void replaceView(string sceneId, object sceneData)
	{
		if (this.stack.Count > 0)
		{
			App.Instance().log("Replace : " + sceneId + " With : " + this.stack[this.stack.Count - 1].sceneId);
			this.popView();
		}
		this.pushView(sceneId, sceneData);
	}
	
	public virtual void popView()
	{
		this.ensureLength(1);
		App.Instance().log("Pop : " + this.stack[this.stack.Count - 1].sceneId);
		this.stack.RemoveAt(this.stack.Count - 1);
	}
	
	public virtual void popToRoot()
	{
		// Keeps only the bottom entry, together with its data.
		this.ensureLength(1);
		ViewData viewData = this.stack[0];
		this.stack.Clear();
		this.stack.Add(viewData);
	}
	
	public virtual void popToView(string oldView)
	{
		// Pops from the top until oldView is current: for [A, B, C], popToView("A") pops C and B.
		// If oldView is absent the stack empties and oldView is pushed with null data.
		for (int i = this.stack.Count - 1; i >= 0; i--)
		{
			if (this.stack[i].sceneId == oldView)
			{
				return;
			}
			this.popView();
		}
		this.pushView(oldView, null);
	}
	
	public virtual object consumeCurrentViewData()
	{
		// Reading then nulling the top entry's data makes it one-shot: a second call returns null.
		object result = this.currentViewData;
		this.stack[this.stack.Count - 1].sceneData = null;
		return result;
	}
	
	public virtual object currentViewData
	{
		get
		{
			this.ensureLength(1);
			return this.stack[this.stack.Count - 1].sceneData;
		}
	}
	
	public virtual string currentView
	{
		get
		{
			this.ensureLength(1);
			return this.stack[this.stack.Count - 1].sceneId;
		}
	}
	
	public virtual string previousView
	{
		get
		{
			this.ensureLength(2);
			return this.stack[this.stack.Count - 2].sceneId;
		}
	}
	
	public virtual string getNthLastView(int n)
	{
		// n = 1 is the current view and n = 2 the previous one.
		this.ensureLength(n);
		return this.stack[this.stack.Count - n].sceneId;
	}
	
	public virtual void setPreviousView(string view, object data)
	{
		this.ensureLength(1);
		// Inserting below the top entry makes the new view what previousView returns.
		this.stack.Insert(this.stack.Count - 1, new ViewData(view, data));
	}
	
	public virtual int stackCount
	{
		get
		{
			return this.stack.Count;
		}
	}
	
	private void ensureLength(int length)
	{
		if (this.stack.Count < length)
		{
			Debug.LogException(new Exception("Not enough views in ViewStack"));
		}
	}
	
	public virtual void clear()
	{
		this.stack.Clear();
		App.Instance().log("View stack cleared!");
	}
	
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Lists entries top first, one per line, adding the data only when Boo's ToBool finds it
		// truthy.
		for (int i = this.stack.Count - 1; i >= 0; i--)
		{
			stringBuilder.Append(this.stack[i].sceneId);
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(this.stack[i].sceneData))
			{
				stringBuilder.Append(", ");
				stringBuilder.Append(this.stack[i].sceneData.ToString());
			}
			stringBuilder.Append("\n");
		}
		return stringBuilder.ToString();
	}
}
