/*
 * Contract for objects that release their resources through dispose().
 */
using UnityEngine;

public interface Disposable
{
	void dispose();
}
