/*
 * Checks HCAITableInfo's static mapping of statuses to groups, and its instance map. The map
 * accepts line items, refuses a second item with the same ID and type, and on a status change
 * moves the item between groups, stamps its date, time and amount, and returns the previous status
 * or -1.
 */
using System.Globalization;
using System.Threading;
using CyreVio;
using Xunit;
using Map = QuabeVan.HCAITableInfo;
using Line = QuabeVan.HCAITableLineItem;

namespace Tests.Server
{
	/// <summary>The server's map: groups of statuses and the moves of a status change.</summary>
	public class HCAITableInfoTests
	{
		private static Line Line(long id, HCAIStatus status)
		{
			// Every item is an OCF18 with the same date and time, so items differ only in ID and
			// status.
			return new Line { OCFID = id, OCFType = "OCF18", OCFStatus = (int)status, StatusDate = "01/05/2026", StatusTime = "09:00 AM" };
		}

		[Fact]
		public void StatusesFallIntoTheirGroups()
		{
			Assert.Equal(0, Map.GetStatusGroup(HCAIStatus.Created));
			Assert.Equal(1, Map.GetStatusGroup(HCAIStatus.WithdrawGranted));
			Assert.Equal(2, Map.GetStatusGroup(HCAIStatus.DeliveryFailed));
			Assert.Equal(3, Map.GetStatusGroup(HCAIStatus.WithdrawRequested));
			Assert.Equal(4, Map.GetStatusGroup(HCAIStatus.WithdrawDenied));
			Assert.Equal(5, Map.GetStatusGroup(HCAIStatus.Pending));
			Assert.Equal(6, Map.GetStatusGroup(HCAIStatus.DeemedApproved));
			// NumberOfStatuses belongs to no group, so the result is -1.
			Assert.Equal(-1, Map.GetStatusGroup(HCAIStatus.NumberOfStatuses));
		}

		[Fact]
		public void StatusChangeMovesTheDocumentAndKeepsDuplicatesOut()
		{
			Map map = new Map();
			Assert.True(map.AddLineItemToMap(Line(1, HCAIStatus.HCAICompliant)));
			// Same ID and type with another status is a duplicate and is refused.
			Assert.False(map.AddLineItemToMap(Line(1, HCAIStatus.Created)));

			// The previous status is returned. The item leaves group 2 empty, group 4 holds it,
			// and it takes the given date and the 500 amount.
			Assert.Equal((int)HCAIStatus.HCAICompliant, map.UpdateDocumentStatus(1, "OCF18", HCAIStatus.SuccessfullyDelivered, 500f, "02/01/2026", "10:30 AM", null));
			Assert.Equal(0, map.GetNumberOfRowsInGroup(2));
			Assert.Equal(1, map.GetNumberOfRowsInGroup(4));
			Line moved = map.FindLineItem(1, "OCF18");
			Assert.Equal("02/01/2026", moved.StatusDate);
			Assert.Equal(500f, moved.ATotal);

			// the same status again changes nothing, not even the date
			map.UpdateDocumentStatus(1, "OCF18", HCAIStatus.SuccessfullyDelivered, 1f, "03/01/2026", "", null);
			Assert.Equal("02/01/2026", moved.StatusDate);
			// An ID not in the map returns -1.
			Assert.Equal(-1, map.UpdateDocumentStatus(2, "OCF18", HCAIStatus.Approved));

			// a change without date and time takes now's, written as the map reads it in any culture
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				// A German culture would write dates and times differently; the assertions require
				// two-digit month/day/year and AM/PM times regardless.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				map.UpdateDocumentStatus(1, "OCF18", HCAIStatus.Approved, -1f, "", "", null);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
			Assert.Matches("^[0-9]{2}/[0-9]{2}/[0-9]{4}$", moved.StatusDate);
			Assert.Matches("^[0-9]{2}:[0-9]{2} (AM|PM)$", moved.StatusTime);
		}
	}
}
