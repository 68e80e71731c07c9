/*
 * Verifies in-app purchase receipts through the game server and reports the outcome on two
 * signals. verifyReceipt drops a purchase whose product id is already pending or whose receipt is
 * empty. Otherwise it splits the receipt JSON into payload and signature, attaches handlers to a
 * fresh JsonRequest, marks the id as pending and calls Server.validatePurchase. Each handler
 * detaches the request's listeners and clears the pending id before dispatching, so the same
 * product can be verified again later. Success fires only when the server result unboxes to true;
 * every other outcome fires the failure signal.
 */
using UnityEngine;
using Boo.Lang;
using SimpleJSON;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using Unibill;

[System.Serializable]
public class IAPVerificationService {
    /// <summary>
    /// Failure arguments are the purchase, the caller's callback, a message, and a flag that is
    /// true only for server-reported failures arriving through stFailure.
    /// </summary>
    internal readonly Signal4 _verificationFailureSignal;
    public virtual Signal4 onVerificationFailed { get { return _verificationFailureSignal; } }

    internal readonly Signal2 _verficationSuccessSignal;
    public virtual Signal2 onVerificationSuccess { get { return _verficationSuccessSignal; } }

    /// <summary>
    /// Product ids with a verification in flight, used to drop duplicate requests until a handler
    /// removes the id.
    /// </summary>
    private System.Collections.Generic.List<string> productIdBeingVerified;

	public IAPVerificationService () {
		_verificationFailureSignal = new Signal4(typeof(PurchaseEvent), typeof(ICallable), typeof(string), typeof(bool));
		_verficationSuccessSignal = new Signal2(typeof(PurchaseEvent), typeof(ICallable));
		productIdBeingVerified = new System.Collections.Generic.List<string>();
	}

    public virtual void verifyReceipt(string userId, PurchaseEvent purchaseEvent, ICallable successCallback){
    	string receipt = purchaseEvent.Receipt;
		string productId = purchaseEvent.PurchasedItem.Id;
		if(productIdBeingVerified.Contains(productId)){
			return;
		}
		if(string.IsNullOrEmpty(receipt)){
			return;
		}

		string platform = null;
		bool isSandbox = false;
		// Only ios and android are handled; any other platform value drops the purchase without
		// dispatching either signal.
		if(AppConfig.platform == "ios"){
			platform = "apple";
			isSandbox = true;
		}else if(AppConfig.platform == "android"){
			platform = "google";
			isSandbox = false;
		}else{
			return;
		}

		string signature = String.Empty;
		string receiptVal = receipt;

		// The receipt is read as a JSON object whose json and signature fields are sent to the
		// server as separate values.
		JSONNode obj = JSON.Parse(receipt);
	    receiptVal = obj["json"];
	    signature = obj["signature"];

		JsonRequest verificationRequest = new JsonRequest();
		verificationRequest.success.add(new CallbackHandler<object>(result => verificationSuccess(result, purchaseEvent, successCallback, verificationRequest)));
		verificationRequest.failure.add(new CallbackHandler<string>(error => verificationError(error, purchaseEvent, successCallback, verificationRequest)));
		verificationRequest.stFailure.add(new CallbackHandler<string>(error => verificationFailure(error, purchaseEvent, successCallback, verificationRequest)));
		// The id is added only after every early return, so a skipped purchase never leaves an id
		// stuck as pending.
		productIdBeingVerified.Add(productId);
		Server.validatePurchase(receiptVal, platform, signature, userId, productId, isSandbox, verificationRequest);
	}

	private void verificationSuccess(object obj, PurchaseEvent purchaseEvent, ICallable successCallback, JsonRequest verificationRequest){
		verificationRequest.removeServiceListeners();
		productIdBeingVerified.Remove(purchaseEvent.PurchasedItem.Id);

		// The server result is unboxed as a boolean; when it is false, its text becomes the
		// failure message.
		bool successfulVerification = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(obj);
		if(successfulVerification){
			onVerificationSuccess.dispatch(purchaseEvent, successCallback);
		}else{
			onVerificationFailed.dispatch(purchaseEvent, successCallback, obj.ToString(), false);
		}
	}

	private void verificationError(string error, PurchaseEvent purchaseEvent, ICallable successCallback, JsonRequest verificationRequest){
		verificationRequest.removeServiceListeners();
		productIdBeingVerified.Remove(purchaseEvent.PurchasedItem.Id);
		onVerificationFailed.dispatch(purchaseEvent, successCallback, error, false);
	}

	private void verificationFailure(string error, PurchaseEvent purchaseEvent, ICallable successCallback, JsonRequest verificationRequest){
		verificationRequest.removeServiceListeners();
		productIdBeingVerified.Remove(purchaseEvent.PurchasedItem.Id);
		onVerificationFailed.dispatch(purchaseEvent, successCallback, error, true);
	}

	/// <summary>
	/// Adapts a typed Action to the signal's ICallable interface by casting the first dispatched
	/// argument to T and ignoring the rest.
	/// </summary>
	private class CallbackHandler<T> : ICallable {
		private readonly Action<T> handler;

		public CallbackHandler(Action<T> handler) {
			this.handler = handler;
		}

		public object Call(object[] args) {
			handler((T)args[0]);
			return null;
		}
	}
}
