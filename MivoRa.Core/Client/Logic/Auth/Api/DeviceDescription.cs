using System;
using System.Text;
using System.Text.Json.Serialization;

namespace MivoRa.Client.Logic.Auth.Api
{
	/// <summary>
	/// What the gateway is told about a device when it registers. Describes the current Windows machine; a time zone that cannot be determined is left null rather than sent as a placeholder. MivoRa.Client.Logic.Auth.Api.DeviceDescription.Current builds the description for the running app.
	/// </summary>
	public record DeviceDescription(
		[property: JsonPropertyName("platform")] string Platform,
		[property: JsonPropertyName("name")] string Name,
		[property: JsonPropertyName("os_version")] string OsVersion,
		[property: JsonPropertyName("app_version")] string AppVersion,
		[property: JsonPropertyName("time_zone")] string TimeZone)
	{
		/// <summary>The gateway's byte limit for each string wire field.</summary>
		private const int MAX_BYTES = 128;

		/// <summary>
		/// Platform is a fixed value, so it is the only text field not passed through Truncate.
		/// </summary>
		public static DeviceDescription Current(string appVersion) => new(
			Platform: "windows",
			Name: Truncate(Environment.MachineName),
			OsVersion: Truncate(Environment.OSVersion.Version.ToString()),
			AppVersion: Truncate(appVersion),
			TimeZone: IanaTimeZone(TimeZoneInfo.Local));

		/// <summary>
		/// An IANA time zone identifier for the zone, or null when none can be determined. A zone without an IANA id has its Windows id converted.
		/// </summary>
		public static string? IanaTimeZone(TimeZoneInfo zone) =>
			zone.HasIanaId ? zone.Id
			: TimeZoneInfo.TryConvertWindowsIdToIanaId(zone.Id, out var iana) ? iana
			: null;

		/// <summary>
		/// Truncates to the gateway's limit of <see cref="MivoRa.Client.Logic.Auth.Api.DeviceDescription.MAX_BYTES"/> UTF-8 bytes, keeping whole characters — a multi-byte character is never split.
		/// </summary>
		public static string Truncate(string value)
		{
			// Most values fit, so the common case returns the original string without building a
			// copy.
			if (Encoding.UTF8.GetByteCount(value) <= MAX_BYTES)
				return value;

			var builder = new StringBuilder();
			var remaining = MAX_BYTES;
			// Walks runes, not chars, so a surrogate pair is counted and kept or dropped as one
			// character.
			foreach (var rune in value.EnumerateRunes())
			{
				// Each rune costs one to four bytes, so stopping at the first overflow keeps the
				// longest whole-character prefix; for example, 63 two-byte characters use 126
				// bytes and a following three-byte one is dropped.
				remaining -= rune.Utf8SequenceLength;
				if (remaining < 0)
					break;
				builder.Append(rune.ToString());
			}
			return builder.ToString();
		}
	}
}
