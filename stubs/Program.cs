// The start off Windows, standing in for the WinUI window: prints each indicator as Indicadores is refilled.
using DataHunter;

var viewModel = new MainViewModel();
viewModel.Indicadores.CollectionChanged += (s, e) =>
{
    foreach (Indicador i in e.NewItems ?? Array.Empty<Indicador>())
    {
        Console.WriteLine($"{i.nombre} {i.valor} {i.cambio} {i.EstadoColor.Color} [{string.Join(", ", (IEnumerable<double>)i.MiniSeries[0].Values)}]");
    }
};
await Task.Delay(Timeout.Infinite);
