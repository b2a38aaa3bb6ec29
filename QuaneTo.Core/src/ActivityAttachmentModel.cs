/*
 * Wraps an ActivityAttachment in a bindable model. It can also hold Base64 file content and a
 * local path supplied by the caller. MapList builds one model per attachment and returns an empty
 * list when given null or an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;

namespace QuaneTo.Core;

public class ActivityAttachmentModel : BaseMvxNotifyPropertyChanged
{
    string name;
    public ActivityAttachment Item { get; set; }
    public string Name
    {
        get => name;
        set => SetProperty(ref name, value, nameof(Name));
    }

    public string FileBase64ToSend { get; set; }
    public string FileLocalPath { get; set; }

    public ActivityAttachmentModel(ActivityAttachment item, string fileBase64ToSend = null, string fileLocalPath = null)
    {
        Item = item;
        // Name starts as the attachment's FileName; later edits raise change notification but are
        // not written back to Item.
        Name = item.FileName;
        FileBase64ToSend = fileBase64ToSend;
        FileLocalPath = fileLocalPath;
    }

    public static List<ActivityAttachmentModel> MapList(List<ActivityAttachment> input)
    {
        var products = new List<ActivityAttachmentModel>();
        if (input != null && input.Any())
        {
            products = input.Select(x => new ActivityAttachmentModel(x)).ToList();
        }
        return products;
    }

}
