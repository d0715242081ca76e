// Stand-in for Prism.Core's BindableBase (Prism.Core is not served here). It hands on to
// CommunityToolkit.Mvvm's ObservableObject, whose SetProperty(ref field, value) and
// PropertyChanged are what the callers use.
using CommunityToolkit.Mvvm.ComponentModel;

namespace Prism.Mvvm
{
    public abstract class BindableBase : ObservableObject
    {
    }
}
