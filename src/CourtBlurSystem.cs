using System;
using UnityEngine;

/// <summary>
/// Blurs the court behind the menus: blurCourt and unBlurCourt set CourtBlur.blurred, and the
/// blurred picture (overlay) fades in or out over blurTime seconds; its strength goes to the
/// overlay's material as "_Alpha".
/// </summary>
[Serializable]
public class CourtBlurSystem : MonoBehaviour
{
	public static readonly double blurTime = 0.3;

	public double amount;

	public virtual void setMessageBus(MessageBus messageBus)
	{
		messageBus.blurCourt.add(blur);
		messageBus.unBlurCourt.add(unBlur);
	}

	private void blur()
	{
		GetComponent<CourtBlur>().blurred = true;
	}

	private void unBlur()
	{
		GetComponent<CourtBlur>().blurred = false;
	}

	public virtual void blurInstantaneously()
	{
		blur();
		amount = 1;
		show();
	}

	private void show()
	{
		CourtBlur courtBlur = GetComponent<CourtBlur>();
		if (courtBlur.overlay) courtBlur.overlay.material.SetFloat("_Alpha", (float)amount);
	}

	public virtual void Update()
	{
		double target = GetComponent<CourtBlur>().blurred ? 1 : 0;
		if (amount == target) return;
		double step = Time.deltaTime / blurTime;
		amount = Math.Abs(target - amount) <= step ? target : amount + Math.Sign(target - amount) * step;
		show();
	}
}
