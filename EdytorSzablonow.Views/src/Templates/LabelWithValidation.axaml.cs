/*
 * Templated control that shows a label text and a validation error message, plus a flag its
 * template can use to hide or show that error. Any change to the error recomputes the flag as true
 * only for a non-null, non-empty message, so the flag follows the error.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
namespace EdytorSzablonow.Views.Templates;

public class LabelWithValidation : TemplatedControl
{
    public static readonly StyledProperty<string?> TextProperty = AvaloniaProperty.Register<LabelWithValidation, string?>(nameof(Text), string.Empty);

    public string? Text
    {
        get { return GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    public static readonly StyledProperty<string?> ValidationErrorProperty = AvaloniaProperty.Register<LabelWithValidation, string?>(nameof(ValidationError), string.Empty);

    static LabelWithValidation()
    {
        // Runs after every change of the error property, including bindings that never call the
        // CLR setter, so the flag cannot lag behind the message.
        ValidationErrorProperty.Changed.AddClassHandler<LabelWithValidation>((x, e) =>
            x.IsValidationVisible = !string.IsNullOrEmpty(x.ValidationError));
    }

    public string? ValidationError
    {
        get { return GetValue(ValidationErrorProperty); }
        set
        {
	        // Visibility follows the error here and, for bindings or a direct SetValue on
	        // ValidationErrorProperty, through the class handler registered in the static constructor.
	        if (!string.IsNullOrEmpty(value))
	        {
                IsValidationVisible = true;
	        }
	        else
	        {
                IsValidationVisible = false;
            }
            
            SetValue(ValidationErrorProperty, value);
        }
    }

    /// <summary>
    /// Defaults to false, matching the empty default error. Setting it directly holds only until
    /// the error changes again.
    /// </summary>
    public static readonly StyledProperty<bool?> IsValidationVisibleProperty = AvaloniaProperty.Register<LabelWithValidation, bool?>(nameof(IsValidationVisible), false);

    public bool? IsValidationVisible
    {
        get { return GetValue(IsValidationVisibleProperty); }
        set { SetValue(IsValidationVisibleProperty, value); }
    }
}
