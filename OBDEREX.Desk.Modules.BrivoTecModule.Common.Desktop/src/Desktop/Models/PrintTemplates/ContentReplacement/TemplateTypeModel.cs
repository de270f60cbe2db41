/*
 * Holds one template type: its display name, key, default height and width, and field list. The
 * field list setter accepts null, and the getter then stores and returns an empty list, so readers
 * never get null. The explicit ITemplateTypeObject member casts each item to
 * IContentReplacementObject.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.ContentReplacement;

public class TemplateTypeModel : ITemplateTypeObject<ContentReplacementModel>, ITemplateTypeObject
{
    public TemplateTypeModel(string name, string key, int defaultHeight, int defaultWidth, List<ContentReplacementModel> contentReplacementObjects)
    {
        Name = name;
        Key = key;
        DefaultHeight = defaultHeight;
        DefaultWidth = defaultWidth;
        ContentReplacementModels = contentReplacementObjects;
    }

    public string Name { get; set; }
    public string Key { get; set; }
    public int DefaultHeight { get; set; }
    public int DefaultWidth { get; set; }

    private List<ContentReplacementModel> _contentReplacementObjects;

    public List<ContentReplacementModel> ContentReplacementModels
    {
        get
        {
            if (_contentReplacementObjects == null)
            {
                _contentReplacementObjects = new List<ContentReplacementModel>();
            }

            return _contentReplacementObjects;
        }
        set
        {
            _contentReplacementObjects = value;
        }
    }

    /// <summary>
    /// Each read builds a new list, so adding to or removing from it leaves the stored fields
    /// unchanged.
    /// </summary>
    List<IContentReplacementObject> ITemplateTypeObject.ContentReplacementModels => ContentReplacementModels.Select(x => (IContentReplacementObject)x).ToList();
}
