/*
 * Plain holder for one uploaded file: the form field name, raw bytes, file name and MIME type,
 * with no checks.
 */
namespace Assets.SelfCreated.Scripts.Network
{
    /// <summary>
    /// SendPostType 随表单上传的一个文件
    /// </summary>
    public class FileModel
    {
        public string FieldName { get; set; }

        public byte[] Content { get; set; }

        public string FileName { get; set; }

        public string MimeType { get; set; }
    }
}
