/*
 * Publishes the integer values of the HCAIStatus and HCAIGroup enums to COM callers.
 * GroupsAndStatusesInterface declares one read-only int property per value, each with a fixed
 * dispatch ID. GroupsAndStatuses implements each property by casting the matching enum member, so
 * the numbers callers get always follow the enums.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
	//
	//This declaration is required to avoid issues calling the COM object
	//from a COM Application.
	//

	[Guid("B392A97E-9537-4eb9-B722-D8BCB29A8C1E")]
	public interface GroupsAndStatusesInterface
	{
		/// <summary>
		/// Dispatch IDs rise by one from 0x60050000 in declaration order; giving a new property the
		/// next unused ID leaves the IDs of existing properties unchanged.
		/// </summary>
		[DispId(0x60050000)]
		int StatusDraft{get;}

		[DispId(0x60050001)]
		int StatusCreated{get;}

		[DispId(0x60050002)]
		int StatusHCAICompliant{get;}

		[DispId(0x60050003)]
		int StatusSubmitted{get;}

		[DispId(0x60050004)]
		int StatusDeliveryFailed{get;}

		[DispId(0x60050005)]
		int StatusInformationError{get;}

		[DispId(0x60050006)]
		int StatusSuccessfullyDelivered{get;}
	
		[DispId(0x60050007)]
		int StatusWithdrawRequested{get;}

		[DispId(0x60050008)]
		int StatusWithdrawRequestFailed{get;}

		[DispId(0x60050009)]
		int StatusWithdrawGranted{get;}

		[DispId(0x6005000A)]
		int StatusWithdrawDenied{get;}

		[DispId(0x6005000B)]
		int StatusPending{get;}

		[DispId(0x6005000C)]
		int StatusNotApproved{get;}

		[DispId(0x6005000D)]
		int StatusPartiallyApproved{get;}

		[DispId(0x6005000E)]
		int StatusApproved{get;}

		[DispId(0x6005000F)]
		int StatusDeemedApproved{get;}

		/// <summary>
		/// Returns the enum's NumberOfStatuses member, the count HCAITableInfo uses to size its
		/// status lists and to bound its status checks.
		/// </summary>
		[DispId(0x60050010)]
		int StatusNumberOfStatuses{get;}
		
		/// <summary>
		/// The group properties start here and continue the same run of IDs after the status
		/// properties.
		/// </summary>
		[DispId(0x60050011)]
		int GroupNone{get;}
		
		[DispId(0x60050012)]
		int GroupDocumentsForReview{get;}

		[DispId(0x60050013)]
		int GroupReadyToSubmit{get;}

		[DispId(0x60050014)]
		int GroupSubmissionsInProgress{get;}

		[DispId(0x60050015)]
		int GroupSuccessfullyDelivered{get;}

		[DispId(0x60050016)]
		int GroupPending{get;}

		[DispId(0x60050017)]
		int GroupAdjusterResponse{get;}

		/// <summary>
		/// Returns the enum's NumberOfGroups member, which HCAITableInfo uses as the number of
		/// group lists and as the upper bound in its group checks.
		/// </summary>
		[DispId(0x60050018)]
		int GroupNumberOfGroups{get;}
	}

	/// <summary>
	/// With ClassInterfaceType.None no class interface is generated, so COM callers reach these
	/// properties through GroupsAndStatusesInterface and its dispatch IDs.
	/// </summary>
	[Guid("0D3A6AC0-0E58-4889-BFF3-573C675DB546")]
	[ClassInterface (ClassInterfaceType.None)]
	[Serializable]
	public class GroupsAndStatuses : GroupsAndStatusesInterface
	{
		/// <summary>
		/// The class holds no fields, and every getter returns a cast enum member, so any instance
		/// gives the same values.
		/// </summary>
		public int StatusDraft
		{
			get
			{
				return (int)HCAIStatus.Draft;
			}
		}
		public int StatusCreated
		{
			get
			{
				return (int)HCAIStatus.Created;
			}
		}
		public int StatusHCAICompliant
		{
			get
			{
				return (int)HCAIStatus.HCAICompliant;
			}
		}
		public int StatusSubmitted
		{
			get
			{
				return (int)HCAIStatus.Submitted;
			}
		}
		public int StatusDeliveryFailed
		{
			get
			{
				return (int)HCAIStatus.DeliveryFailed;
			}
		}
		public int StatusInformationError
		{
			get
			{
				return (int)HCAIStatus.InformationError;
			}
		}
		public int StatusSuccessfullyDelivered
		{
			get
			{
				return (int)HCAIStatus.SuccessfullyDelivered;
			}
		}
		public int StatusWithdrawRequested
		{
			get
			{
				return (int)HCAIStatus.WithdrawRequested;
			}
		}
		public int StatusWithdrawRequestFailed
		{
			get
			{
				return (int)HCAIStatus.WithdrawRequestFailed;
			}
		}
		public int StatusWithdrawGranted
		{
			get
			{
				return (int)HCAIStatus.WithdrawGranted;
			}
		}
		public int StatusWithdrawDenied
		{
			get
			{
				return (int)HCAIStatus.WithdrawDenied;
			}
		}
		public int StatusPending
		{
			get
			{
				return (int)HCAIStatus.Pending;
			}
		}
		public int StatusNotApproved
		{
			get
			{
				return (int)HCAIStatus.NotApproved;
			}
		}
		public int StatusPartiallyApproved
		{
			get
			{
				return (int)HCAIStatus.PartiallyApproved;
			}
		}
		public int StatusApproved
		{
			get
			{
				return (int)HCAIStatus.Approved;
			}
		}
		public int StatusDeemedApproved
		{
			get
			{
				return (int)HCAIStatus.DeemedApproved;
			}
		}
		/// <summary>
		/// Unlike the other status properties this is a count, not a status an item can hold:
		/// HCAITableInfo rejects any status at or above it.
		/// </summary>
		public int StatusNumberOfStatuses
		{
			get
			{
				return (int)HCAIStatus.NumberOfStatuses;
			}
		}
		/// <summary>
		/// Group values are independent of status values; HCAITableInfo.GetStatusGroup decides
		/// which group each status falls into.
		/// </summary>
		public int GroupNone
		{
			get
			{
				return (int)HCAIGroup.None;
			}
		}
		public int GroupDocumentsForReview
		{
			get
			{
				return (int)HCAIGroup.DocumentsForReview;
			}
		}
		public int GroupReadyToSubmit
		{
			get
			{
				return (int)HCAIGroup.ReadyToSubmit;
			}
		}
		public int GroupSubmissionsInProgress
		{
			get
			{
				return (int)HCAIGroup.SubmissionsInProgress;
			}
		}
		public int GroupSuccessfullyDelivered
		{
			get
			{
				return (int)HCAIGroup.SuccessfullyDelivered;
			}
		}
		public int GroupPending
		{
			get
			{
				return (int)HCAIGroup.Pending;
			}
		}
		public int GroupAdjusterResponse
		{
			get
			{
				return (int)HCAIGroup.AdjusterResponse;
			}
		}
		public int GroupNumberOfGroups
		{
			get
			{
				return (int)HCAIGroup.NumberOfGroups;
			}
		}
	}
}
