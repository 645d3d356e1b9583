using Microsoft.AspNetCore.Components.Forms;

namespace ELLEDEX.Client.Shared.Helper;

/// <summary>
/// A photo taken with the camera feed, uploaded like a chosen file.
/// </summary>
public class CapturedPhoto(byte[] data) : IBrowserFile
{
	public string Name { get; } = $"photo-{DateTime.Now:yyyyMMdd-HHmmss}.jpg";

	public DateTimeOffset LastModified { get; } = DateTimeOffset.Now;

	public long Size => data.Length;

	public string ContentType => "image/jpeg";

	public Stream OpenReadStream(long maxAllowedSize = 512000, CancellationToken cancellationToken = default) =>
		Size > maxAllowedSize
			? throw new IOException($"Supplied file with size {Size} bytes exceeds the maximum of {maxAllowedSize} bytes.")
			: new MemoryStream(data);
}
