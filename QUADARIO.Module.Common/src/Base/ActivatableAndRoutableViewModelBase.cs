using System;
using QUADARIO.Module.Common.Exceptions;
using ReactiveUI;

namespace QUADARIO.Module.Common.Base
{
    /// <summary>
    /// Klasa bazowa dla ActivatableViewModelBase dla viewmodelu
    /// </summary>
    /// <typeparam name="TVm">Typ viewmodelu</typeparam>
    /// <see cref="ActivatableViewModelBase{TVm}"/>
    public abstract class ActivatableAndRoutableViewModelBase<TVm> : ActivatableViewModelBase<TVm>, IRoutableViewModel where TVm : ActivatableAndRoutableViewModelBase<TVm>
    {

        /// <summary>
        /// The first five characters of a new GUID, so the segment differs on each instance but is
        /// not guaranteed unique.
        /// </summary>
        public string UrlPathSegment { get; } = Guid.NewGuid().ToString()[..5];

        /// <summary>
        /// Zwraca hostscreen jeśli nie jest przypisany, na podstawie Splat'a
        /// </summary>
        private IScreen? _hostScreen;
        /// <summary>
        /// Resolved from Splat once on first access and cached after that.
        /// </summary>
        public IScreen HostScreen => _hostScreen ??= this.ResolveScreen();

        protected ActivatableAndRoutableViewModelBase() : base()
        {

        }
    }
}
