/*
 * Declares read-only integer codes for COM clients, one per member of the HCAIStatus and HCAIGroup
 * enums, including each enum's NumberOf sentinel; nothing here fixes the values, only their names
 * and DispIds.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	[Guid("E81A5428-9966-4827-BCBF-026398FCE5F1")]
	public interface GroupsAndStatusesInterface
	{
		/// <summary>
		/// Status DispIds run from 5500 in HCAIStatus order, so DispId minus 5500 equals the enum
		/// ordinal: StatusSubmitted is 5503 and Submitted is 3, up to StatusNumberOfStatuses at
		/// 5516 and NumberOfStatuses at 16.
		/// </summary>
		[DispId(5500)]
		int StatusDraft
		{
			get;
		}

		[DispId(5501)]
		int StatusCreated
		{
			get;
		}

		[DispId(5502)]
		int StatusHCAICompliant
		{
			get;
		}

		[DispId(5503)]
		int StatusSubmitted
		{
			get;
		}

		[DispId(5504)]
		int StatusDeliveryFailed
		{
			get;
		}

		[DispId(5505)]
		int StatusInformationError
		{
			get;
		}

		[DispId(5506)]
		int StatusSuccessfullyDelivered
		{
			get;
		}

		[DispId(5507)]
		int StatusWithdrawRequested
		{
			get;
		}

		[DispId(5508)]
		int StatusWithdrawRequestFailed
		{
			get;
		}

		[DispId(5509)]
		int StatusWithdrawGranted
		{
			get;
		}

		[DispId(5510)]
		int StatusWithdrawDenied
		{
			get;
		}

		[DispId(5511)]
		int StatusPending
		{
			get;
		}

		[DispId(5512)]
		int StatusNotApproved
		{
			get;
		}

		[DispId(5513)]
		int StatusPartiallyApproved
		{
			get;
		}

		[DispId(5514)]
		int StatusApproved
		{
			get;
		}

		[DispId(5515)]
		int StatusDeemedApproved
		{
			get;
		}

		[DispId(5516)]
		int StatusNumberOfStatuses
		{
			get;
		}
		/// <summary>
		/// Group DispIds continue from 5517 in HCAIGroup order, so GroupNumberOfGroups lands on
		/// 5524, seven above GroupNone.
		/// </summary>
		[DispId(5517)]
		int GroupNone
		{
			get;
		}

		[DispId(5518)]
		int GroupDocumentsForReview
		{
			get;
		}

		[DispId(5519)]
		int GroupReadyToSubmit
		{
			get;
		}

		[DispId(5520)]
		int GroupSubmissionsInProgress
		{
			get;
		}

		[DispId(5521)]
		int GroupSuccessfullyDelivered
		{
			get;
		}

		[DispId(5522)]
		int GroupPending
		{
			get;
		}

		[DispId(5523)]
		int GroupAdjusterResponse
		{
			get;
		}
		
		[DispId(5524)]
		int GroupNumberOfGroups
		{
			get;
		}
	}
}
