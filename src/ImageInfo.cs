/// <summary>
/// Holds an image's width, height and raw bytes as public fields with no validation.
/// </summary>
public class ImageInfo
{
    public int imageWidth;

    public int imageHeight;

    public byte[] imageData;
}
