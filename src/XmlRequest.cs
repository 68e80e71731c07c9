/*
 * Downloads an XML document through SSDownloadManager and reports on one of three signals:
 * complete with the parsed Hash, or null for an empty body; notChanged for status 304; failed for
 * any other non-2xx status or a parse error. The done flag is cleared by load and set by whichever
 * outcome comes first, which keeps finishLoad from reporting twice.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class XmlRequest
{
	public Signal1 complete;
	
	public Signal0 notChanged;
	
	public Signal0 failed;
	
	public bool done;
	
	public XmlRequest()
	{
		this.complete = new Signal1(typeof(Boo.Lang.Hash));
		this.notChanged = new Signal0();
		this.failed = new Signal0();
	}
	
	public virtual void load(string url, string method)
	{
	}
	
	public virtual void load(string url, string method, DateTime time)
	{
		this.done = false;
		Hashtable hashtable = new Hashtable();
		hashtable["User-Agent"] = Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "StickTennis ", AppConfig.platform), " "), "2.0.1"), typeof(string));
		hashtable["Accept"] = "application/xml,text/xml";
		// DateTime.CompareTo(null) returns a positive value, so If-Modified-Since is sent on every
		// call.
		if (time.CompareTo(null) != 0)
		{
			hashtable["If-Modified-Since"] = httpDate.format(time);
		}
		SSDownloadManager.Instance().Download(url, new SSDownloadManager.DownloadCallback(this.finishLoad), hashtable);
	}
	
	private void finishLoad(WWW @event)
	{
		// The status check runs first and sets done on 304 or failure, so the body is parsed only
		// for 2xx or a missing status line.
		if (!this.done)
		{
			this.httpStatus(@event);
		}
		if (!this.done)
		{
			this.done = true;
			if (!string.IsNullOrEmpty(@event.data))
			{
				try
				{
					XMLParser xMLParser = new XMLParser();
					Boo.Lang.Hash hash = xMLParser.Parse(@event.data);
					this.complete.dispatch(hash);
				}
				catch (Exception exception)
				{
					// A parse exception is logged and reported through failed.
					Debug.LogError(exception);
					this.failed.dispatch();
				}
			}
			else
			{
				// An empty body is reported as complete with null, not as failure.
				this.complete.dispatch(null);
			}
		}
	}
	
	private void httpStatus(WWW @event)
	{
		// Takes the code from a status line such as "HTTP/1.1 304 Not Modified"; a code that does
		// not parse stays 0 and counts as failure. A response with no status line is let through,
		// as JsonRequest does.
		string status;
		if (!@event.responseHeaders.TryGetValue("STATUS", out status))
		{
			return;
		}
		string[] array = status.Split(new char[]
		{
			' '
		});
		int num = 0;
		if (array.Length > 1)
		{
			int.TryParse(array[1], out num);
		}
		if (num == 304)
		{
			this.fileNotChanged();
		}
		else
		{
			if (num < 200 || num >= 300)
			{
				this.loadFailed(@event);
			}
		}
	}
	
	private void fileNotChanged()
	{
		this.done = true;
		this.notChanged.dispatch();
	}
	
	private void loadFailed(WWW @event)
	{
		if (!this.done)
		{
			this.done = true;
			this.failed.dispatch();
		}
	}
}
