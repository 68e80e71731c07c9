/*
 * Sends one training result to the server and reports the outcome on a shared resultSubmission
 * signal. submitResult builds a JsonRequest, hooks its success, failure and stFailure signals to
 * three handlers, and hands the request to Server. Each handler first removes the request's
 * listeners, then dispatches (flag, matchId). Only the success path also marks the practice as
 * synced in the progress store.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class SyncTrainingService
{
	public TrainingResult trainingResult;
	
	private Signal1 tsResultSubmissionSuccessHandler = new Signal1(typeof(string));
	
	private Signal1 tsResultSubmissionFailureHandler = new Signal1(typeof(string));
	
	private Signal1 tsResultSubmissionStFailureHandler = new Signal1(typeof(string));
	
	private Signal2 resultSubmission;
	
	private ProgressStore progressStore;
	
	private JsonRequest jsonRequest;
	
	public SyncTrainingService(TrainingResult trainingResult, Signal2 resultSubmission, ProgressStore progressStore)
	{
		this.trainingResult = trainingResult;
		this.resultSubmission = resultSubmission;
		this.progressStore = progressStore;
	}
	
	public virtual void submitResult()
	{
		// Each call gets its own request, and the closures capture it, so every handler detaches
		// listeners from the request that fired it.
		JsonRequest request = new JsonRequest();
		request.success.add(new SignalCallable<bool>(delegate(bool message)
		{
			this.submitResultSuccess(message, request);
		}));
		request.failure.add(new SignalCallable<string>(delegate(string message)
		{
			this.submitResultFail(message, request);
		}));
		request.stFailure.add(new SignalCallable<string>(delegate(string message)
		{
			this.submitResultError(message, request);
		}));
		Server.submitTrainingResult(this.trainingResult, request);
	}
	
	private void submitResultSuccess(bool message, JsonRequest jsonRequest)
	{
		jsonRequest.removeServiceListeners();
		// Forwards the server's flag as is, and the store below is updated even when that flag is
		// false.
		this.resultSubmission.dispatch(message, this.trainingResult.matchId);
		this.progressStore.markPracticeSynced(this.trainingResult.matchId, false);
	}
	
	private void submitResultFail(string message, JsonRequest jsonRequest)
	{
		jsonRequest.removeServiceListeners();
		// Failure and stFailure report the same way, so listeners of resultSubmission cannot tell
		// them apart.
		this.resultSubmission.dispatch(false, this.trainingResult.matchId);
	}
	
	private void submitResultError(string message, JsonRequest jsonRequest)
	{
		jsonRequest.removeServiceListeners();
		this.resultSubmission.dispatch(false, this.trainingResult.matchId);
	}
	
	private void removeListeners()
	{
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.tsResultSubmissionSuccessHandler, null))
		{
			this.tsResultSubmissionSuccessHandler.removeAll();
			this.tsResultSubmissionSuccessHandler = null;
		}
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.tsResultSubmissionFailureHandler, null))
		{
			this.tsResultSubmissionFailureHandler.removeAll();
			this.tsResultSubmissionFailureHandler = null;
		}
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.tsResultSubmissionStFailureHandler, null))
		{
			this.tsResultSubmissionStFailureHandler.removeAll();
			this.tsResultSubmissionStFailureHandler = null;
		}
		this.resultSubmission = null;
	}
}
