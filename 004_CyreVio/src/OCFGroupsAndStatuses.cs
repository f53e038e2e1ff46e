namespace CyreVio
{
	/// <summary>
	/// Members take implicit values from zero in declaration order, so inserting or reordering one
	/// shifts every later value.
	/// </summary>
	public enum HCAIStatus {
		/// <summary>
		/// NumberOfStatuses is a count sentinel, not a real status; with sixteen statuses before
		/// it, it equals 16.
		/// </summary>
		Draft, Created, HCAICompliant, Submitted, DeliveryFailed, InformationError, SuccessfullyDelivered, WithdrawRequested, WithdrawRequestFailed, WithdrawGranted, WithdrawDenied, Pending, NotApproved, PartiallyApproved, Approved, DeemedApproved, NumberOfStatuses
	};
	public enum HCAIGroup {
		/// <summary>
		/// NumberOfGroups is likewise a sentinel; seven groups precede it, so it equals 7.
		/// </summary>
		None, DocumentsForReview, ReadyToSubmit, SubmissionsInProgress, SuccessfullyDelivered, Pending, AdjusterResponse, NumberOfGroups
	};
}
