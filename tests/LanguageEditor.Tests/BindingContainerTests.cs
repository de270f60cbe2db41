/*
 * Checks how ContainerWiazanieJezykoweIWiazanieSzablonu derives MetatagiDoPowiazania from the
 * nested PodWiazania tree of WiazanieSzablonu, and how a chosen group's Dodaj command adds a copy
 * of it to WybraneGrupyJezykowe.
 */
using System.Reactive.Disposables;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Models.Reactive.Laczenie;
using OBDEREX.Desk.Models.Reactive.WiazaniaJezykowe;

namespace LanguageEditor.Tests;

/// <summary>
/// A language binding paired with a template binding: the metatags it offers to link to inputs.
/// </summary>
public class BindingContainerTests
{
    [Fact]
    public void Switching_to_a_binding_without_metatags_or_to_none_leaves_no_metatags_to_link()
    {
        var tag = new MetaTagAtrybutuSzablonuReaktywny();
        // The metatag sits three PodWiazania levels down, so it is found only if the container
        // walks the whole tree.
        var wiazanie = new WiazaniaReaktywne { PodWiazania = { new WiazaniaSzablonuReaktywne { PodWiazania = { new AtrybutSzablonuReaktywny { PodWiazania = { tag } } } } } };
        var container = new ContainerWiazanieJezykoweIWiazanieSzablonu(new CompositeDisposable()) { WiazanieSzablonu = wiazanie };
        Assert.Equal(new[] { tag }, container.MetatagiDoPowiazania);

        container.WiazanieSzablonu = new WiazaniaReaktywne();
        Assert.Empty(container.MetatagiDoPowiazania);

        container.WiazanieSzablonu = wiazanie;
        // The filled binding is set first, so the null case must clear an existing list rather
        // than start from an empty one.
        container.WiazanieSzablonu = null;
        Assert.Empty(container.MetatagiDoPowiazania);
    }

    [Fact]
    public void Adding_a_chosen_group_again_adds_a_copy_that_keeps_its_inputs()
    {
        var container = new ContainerWiazanieJezykoweIWiazanieSzablonu(new CompositeDisposable());
        var grupa = new GrupaJezykowaReaktywne { Nazwa = "Tekst", InputsReaktywne = { new InputTextPropertyModelReaktywny { Value = "^FDA^FS" } } };
        container.WybraneGrupyJezykowe.Add(grupa);

        // Dodaj gets the group itself. Its copy is appended after the original, at index 1.
        grupa.Dodaj.Execute(grupa).Subscribe();

        var kopia = container.WybraneGrupyJezykowe[1];
        Assert.NotSame(grupa, kopia);
        Assert.Equal("^FDA^FS", Assert.IsType<InputTextPropertyModelReaktywny>(Assert.Single(kopia.InputsReaktywne)).Value);
    }
}
