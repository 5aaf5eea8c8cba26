/*
 * Returns the current UTC time as whole milliseconds since 1970-01-01, with any fraction cut off
 * by the cast to long.
 */
using System;
using System.Xml.Serialization;

namespace BriviVia {
	public static class DateTimeExtensions {
	
		private static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static long currentTimeMillis() {
			return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
		}
	}
}
