// Stand-in for the file-icon list the program names (namespace Paravit): an ImageList holding one
// icon per file extension, the icon the system associates with that file, or a blank one.
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Paravit
{
    public class FileIconList
    {
        public ImageList ImageList { get; } = new ImageList();

        /// <summary>Returns the image index of the file's icon, adding it on first use of its extension.</summary>
        public int AddFileIcon(string filePath)
        {
            string key = Path.GetExtension(filePath ?? string.Empty).ToLowerInvariant();
            if (!ImageList.Images.ContainsKey(key))
            {
                Image image;
                try
                {
                    image = Icon.ExtractAssociatedIcon(filePath).ToBitmap();
                }
                catch
                {
                    image = new Bitmap(16, 16);
                }
                ImageList.Images.Add(key, image);
            }
            return ImageList.Images.IndexOfKey(key);
        }
    }
}
