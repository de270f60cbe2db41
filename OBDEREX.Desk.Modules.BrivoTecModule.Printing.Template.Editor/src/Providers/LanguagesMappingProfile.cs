/*
 * Defines the two-way AutoMapper maps between the stored language bindings and the editor's view
 * models: tabs, their input groups, the chosen field type and the single input properties. Members
 * with different names are paired explicitly, and members with equal names are left to
 * AutoMapper's name matching. Nested collections go through the same maps. A tab maps its groups
 * with the group map, and each group maps its inputs through the polymorphic converters at the
 * end, which pass each element back to its concrete per-type map.
 */
using AutoMapper;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers
{
    /// <summary>
    /// AutoMapper maps between the editor's view models and the stored language bindings (015):
    /// TabViewModel - WiazaniaJezykowe, InputAggregateViewModel - GrupaJezykowa,
    /// SelectedFieldType - TypPola and each Input*PropertyViewModel - Input*PropertyModel.
    /// Written from its callers: LanguagesProvider and 001's PrintComponentViewModelBase.
    /// </summary>
    public class LanguagesMappingProfile : Profile
    {
        public LanguagesMappingProfile()
        {
            // Each element of GrupyJezykowe becomes an InputAggregateViewModel through the group
            // map below, so that map must stay in this profile.
            CreateMap<WiazaniaJezykowe, TabViewModel>()
                .ForMember(d => d.Header, o => o.MapFrom(s => s.Nazwa))
                .ForMember(d => d.Count, o => o.MapFrom(s => s.Ilosc))
                .ForMember(d => d.SourceOfControls, o => o.MapFrom(s => s.GrupyJezykowe));
            // Mirrors the map above, so a tab edited in the designer is stored again with the same
            // member pairs.
            CreateMap<TabViewModel, WiazaniaJezykowe>()
                .ForMember(d => d.Nazwa, o => o.MapFrom(s => s.Header))
                .ForMember(d => d.Ilosc, o => o.MapFrom(s => s.Count))
                .ForMember(d => d.GrupyJezykowe, o => o.MapFrom(s => s.SourceOfControls));

            // FiledTypes takes no value from the stored group. Because it is ignored, it keeps
            // whatever the view model sets itself, and AutoMapper's configuration check does not
            // report it as unmapped.
            CreateMap<GrupaJezykowa, InputAggregateViewModel>()
                .ForMember(d => d.Icon, o => o.MapFrom(s => s.Ikona))
                .ForMember(d => d.Example, o => o.MapFrom(s => s.Podglad))
                .ForMember(d => d.SelectedFieldType, o => o.MapFrom(s => s.WybranyTypPola))
                .ForMember(d => d.SourceOfTypes, o => o.MapFrom(s => s.Inputs))
                .ForMember(d => d.FiledTypes, o => o.Ignore());
            CreateMap<InputAggregateViewModel, GrupaJezykowa>()
                .ForMember(d => d.Ikona, o => o.MapFrom(s => s.Icon))
                .ForMember(d => d.Podglad, o => o.MapFrom(s => s.Example))
                .ForMember(d => d.WybranyTypPola, o => o.MapFrom(s => s.SelectedFieldType))
                .ForMember(d => d.Inputs, o => o.MapFrom(s => s.SourceOfTypes));

            CreateMap<TypPola, SelectedFieldType>()
                .ForMember(d => d.Icon, o => o.MapFrom(s => s.Ikona));
            // Icon is stored through ToString, so the stored Ikona holds the icon's text form.
            CreateMap<SelectedFieldType, TypPola>()
                .ForMember(d => d.Ikona, o => o.MapFrom(s => s.Icon.ToString()));

            // Each stored input type has its own map whose only explicit pair is Nazwa to Name.
            // The converters below call these maps, so a new input type needs a map in each
            // direction here and an arm in both converters.
            CreateMap<InputTextPropertyModel, InputTextPropertyViewModel>()
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Nazwa));
            CreateMap<InputSeparatorPropertyModel, InputSeparatorPropertyViewModel>()
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Nazwa));
            CreateMap<InputPropertyModel, InputPropertyViewModel>()
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Nazwa));
            CreateMap<InputRangePropertyModel, InputRangePropertyViewModel>()
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Nazwa));
            CreateMap<InputSelectPropertyModel, InputSelectPropertyViewModel>()
                .ForMember(d => d.Name, o => o.MapFrom(s => s.Nazwa));

            CreateMap<InputTextPropertyViewModel, InputTextPropertyModel>()
                .ForMember(d => d.Nazwa, o => o.MapFrom(s => s.Name));
            CreateMap<InputSeparatorPropertyViewModel, InputSeparatorPropertyModel>()
                .ForMember(d => d.Nazwa, o => o.MapFrom(s => s.Name));
            CreateMap<InputPropertyViewModel, InputPropertyModel>()
                .ForMember(d => d.Nazwa, o => o.MapFrom(s => s.Name));
            // The range's values are rebuilt from Start and End on activation, so they are not
            // stored (a position range holds 32001 of them).
            CreateMap<InputRangePropertyViewModel, InputRangePropertyModel>()
                .ForMember(d => d.Nazwa, o => o.MapFrom(s => s.Name))
                .ForMember(d => d.SourceOfValues, o => o.Ignore());
            CreateMap<InputSelectPropertyViewModel, InputSelectPropertyModel>()
                .ForMember(d => d.Nazwa, o => o.MapFrom(s => s.Name));

            // The stored inputs and the parts are polymorphic lists: the runtime type picks the
            // map (the text and separator models derive from InputPropertyModel, so they go first).
            CreateMap<GrupaJezykowaInput, IInput>().ConvertUsing((s, _, c) => s switch
            {
                InputTextPropertyModel t => c.Mapper.Map<InputTextPropertyViewModel>(t),
                InputSeparatorPropertyModel t => c.Mapper.Map<InputSeparatorPropertyViewModel>(t),
                InputPropertyModel t => c.Mapper.Map<InputPropertyViewModel>(t),
                InputRangePropertyModel t => c.Mapper.Map<InputRangePropertyViewModel>(t),
                InputSelectPropertyModel t => c.Mapper.Map<InputSelectPropertyViewModel>(t),
                _ => (IInput)null
            });
            // Dispatches the same way in the other direction. An input whose runtime type has no
            // arm comes out as null, both here and in the converter above.
            CreateMap<IInput, GrupaJezykowaInput>().ConvertUsing((s, _, c) => s switch
            {
                InputTextPropertyViewModel t => c.Mapper.Map<InputTextPropertyModel>(t),
                InputSeparatorPropertyViewModel t => c.Mapper.Map<InputSeparatorPropertyModel>(t),
                InputPropertyViewModel t => c.Mapper.Map<InputPropertyModel>(t),
                InputRangePropertyViewModel t => c.Mapper.Map<InputRangePropertyModel>(t),
                InputSelectPropertyViewModel t => c.Mapper.Map<InputSelectPropertyModel>(t),
                _ => (GrupaJezykowaInput)null
            });
        }
    }
}
