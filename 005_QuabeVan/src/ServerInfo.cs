using System;
using System.Collections.Generic;

namespace QuabeVan
{
	/// <summary>
	/// Summary description for ServerInfo.
	/// </summary>
	internal class ServerInfoComparer : IEqualityComparer<ServerInfo>
	{
		#region IEqualityComparer<ServerInfo> Members

		/// <summary>
		/// Two servers are equal when their Names match, ordinally and case-sensitively; Version is
		/// ignored. This matches GetHashCode, which hashes Name only.
		/// </summary>
		public bool Equals(ServerInfo x, ServerInfo y)
		{
			//Check whether the compared objects reference the same data.
			if (ReferenceEquals(x, y)) return true;

			//Check whether any of the compared objects is null.
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;

			return x.Name == y.Name;
		}

		public int GetHashCode(ServerInfo server)
		{
			//Check whether the object is null
			if (ReferenceEquals(server, null)) return 0;

			//Get hash code for the Name field if it is not null.
			var hashCode = server.Name == null ? 0 : server.Name.GetHashCode();

			return hashCode;
		}

		#endregion
	}

	public class ServerInfo : IComparable
	{
		public string Name { get; set; }
		public string Version { get; set; }

		#region IComparable Members

		/// <summary>
		/// Orders by Name and throws if Name is null. Any object that is not a ServerInfo,
		/// including null, throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is ServerInfo)
			{
				var info = (ServerInfo) obj;

				return Name.CompareTo(info.Name);
			}

			throw new ArgumentException("Object is not a ServerInfo.");
		}

		#endregion
	}
}
