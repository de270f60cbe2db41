/*
 * Describes a template type by its name, key, default height and width, and the content
 * replacements it allows. The replacement list is created lazily, so readers never get null. The
 * non-generic interface view hands back a separate list whose items are cast to
 * IContentReplacementObject.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models;

public class TemplateTypeModel : ITemplateTypeObject<ContentReplacementModel>
{
    private List<ContentReplacementModel> _contentReplacementObjects;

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

    /// <summary>
    /// If null was assigned, through the constructor or the setter, the next read stores a fresh
    /// empty list and returns it. Items added to that list therefore stay on the model.
    /// </summary>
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

    List<IContentReplacementObject> ITemplateTypeObject.ContentReplacementModels
    {
        // Builds a new list on each call, so adding to or removing from the result leaves
        // ContentReplacementModels unchanged.
        get => ContentReplacementModels.Select(x => (IContentReplacementObject)x).ToList<IContentReplacementObject>();
    }
}
