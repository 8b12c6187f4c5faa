/*
 * Lets derived models announce property changes through the INotifyPropertyChanged event.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace HandDriverWPF.Models;

public class ModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// With no subscribers the event is null, so nothing is raised.
    /// </summary>
    public void OnPropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
}
