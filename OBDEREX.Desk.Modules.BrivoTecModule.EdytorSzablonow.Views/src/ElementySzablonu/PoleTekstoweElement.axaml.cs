/*
 * Links a text-field template element's editor controls to its view model through ReactiveUI
 * bindings. The constructor loads the markup, assigns a view model if none is set (a new instance
 * in the designer, otherwise one resolved from the Splat locator), and registers the bindings to
 * be created on activation. Two-way bindings send edits of rotation, font, name, description,
 * content, position and flags to the view model. One-way bindings copy type, name, description and
 * position into display labels.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using ReactiveUI;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;
using Avalonia.Media;
using DynamicData;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using Splat;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.ElementySzablonu;

public partial class PoleTekstoweElement : ReactiveUserControl<PoleTekstoweElementViewModel>
{
    public PoleTekstoweElement()
    {
        InitializeComponent();

        if (Design.IsDesignMode)
        {
            ViewModel ??= new PoleTekstoweElementViewModel();
        }
        else
        {
            // GetService returns null when nothing is registered, and the ! only hides the
            // nullable warning, so ViewModel can stay null here.
            ViewModel ??= Locator.Current.GetService<PoleTekstoweElementViewModel>()!;
        }

        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(CompositeDisposable disposables)
    {
        this.OneWayBind(ViewModel, 
            vm => vm.DostepneRotacje, 
            v => v.Rotation.ItemsSource);
        
        this.Bind(ViewModel,
            vm => vm.WybranaRotacja,
            v => v.Rotation.Wartosc);
        
        this.OneWayBind(ViewModel, 
            vm => vm.DostepneCzcionki, 
            v => v.FontSize.ItemsSource);
        
        this.Bind(ViewModel,
            vm => vm.WybranaCzcionka,
            v => v.FontSize.Wartosc);
        
        this.OneWayBind(ViewModel,
            vm => vm.FragmentType,
            v => v.Typ.Content);
        
        // FragmentName is bound twice: two-way to the editable box and one-way to the Nazwa label,
        // so typed text reaches the label through the view model.
        this.Bind(ViewModel,
            vm => vm.FragmentName,
            v => v.FragmentName.Text);
        
        this.OneWayBind(ViewModel,
            vm => vm.FragmentName,
            v => v.Nazwa.Content);
        
        this.Bind(ViewModel,
            vm => vm.Description,
            v => v.Description.Text);

        this.Bind(ViewModel,
            vm => vm.Content,
            v => v.Content.Text);
        
        this.OneWayBind(ViewModel,
            vm => vm.Description,
            v => v.Opis.Content);
        
        // The first converter maps the view-model value for the control and the second maps the
        // control's value back.
        this.Bind(ViewModel,
            vm => vm.StartPositionX,
            v => v.StartPositionX.Wartosc,
            NumericFunctionHelper.IntToDecimal,
            NumericFunctionHelper.DecimalToInt);
        
        this.OneWayBind(ViewModel,
            vm => vm.StartPositionX,
            v => v.PositionX.Content);
        
        this.Bind(ViewModel,
            vm => vm.StartPositionY,
            v => v.StartPositionY.Wartosc,
            NumericFunctionHelper.IntToDecimal,
            NumericFunctionHelper.DecimalToInt);
        
        this.OneWayBind(ViewModel,
            vm => vm.StartPositionY,
            v => v.PositionY.Content);
        
        // The three flags bind two-way with no converter.
        this.Bind(ViewModel,
            vm => vm.IsMultiline,
            v => v.IsMultiline.Wartosc);
        
        this.Bind(ViewModel,
            vm => vm.IsBold,
            v => v.IsBold.Wartosc);
        
        this.Bind(ViewModel,
            vm => vm.IsReverse,
            v => v.IsReverse.Wartosc);
    }
}
