/*
 * Formats a DateTime as an HTTP-style date string with English day and month names and a GMT
 * suffix.
 */
#pragma warning disable 1591
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class httpDate : MonoBehaviour
{
	public httpDate() { }

	[NonSerialized]
	public static readonly UnityScript.Lang.Array days = new string[7] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

	[NonSerialized]
	public static readonly UnityScript.Lang.Array months = new string[12]
	{
		"Jan", 
		"Feb", 
		"Mar", 
		"Apr", 
		"May", 
		"Jun", 
		"Jul", 
		"Aug", 
		"Sep", 
		"Oct", 
		"Nov", 
		"Dec"
	};

	/// <summary>
	/// Day and time fields are zero-padded to two digits and the year is written as is. The date is
	/// not converted to UTC, so callers should pass a UTC time.
	/// </summary>
	public static string format(DateTime date)
	{
		return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(days[(int)date.DayOfWeek], ", "), padWithZeros(date.Day)), " "), months[date.Month - 1]), " "), date.Year), " "), padWithZeros(date.Hour)), ":"), padWithZeros(date.Minute)), ":"), padWithZeros(date.Second)), " GMT");
	}

	/// <summary>
	/// Pads only single digits, so 7 gives "07" and 12 gives "12".
	/// </summary>
	public static string padWithZeros(int num)
	{
		if (num >= 10)
		{
			return num.ToString();
		}
		return RuntimeServices.op_Addition("0", num);
	}

	public virtual void Main() { }
}
