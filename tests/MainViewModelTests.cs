/*
 * Tests MainViewModel against a loopback ApiStandIn server. Each test starts its own server on a
 * separate port and copies widget.json to a temp file that the server serves. It points the view
 * model at that server through environment variables, then polls with Until until the view model's
 * Indicadores or the captured console output reach the expected state.
 */
using DataHunter;
using System.Text.RegularExpressions;
using Xunit;

public class MainViewModelTests
{
    private readonly StringWriter _output = new StringWriter();
    private readonly string _datos = Path.GetTempFileName();

    /// <summary>
    /// The password argument only changes what the server accepts. DATAHUNTER_PASSWORD is always
    /// "clave", so any other value makes sign-in answer 401.
    /// </summary>
    private MainViewModel Start(int port, string password = "clave")
    {
        Console.SetOut(_output);
        // Overwrite is needed because GetTempFileName has already created the file. The relative
        // path climbs from the test output folder back to the stub data.
        File.Copy(AppContext.BaseDirectory + "../../../../stubs/api/widget.json", _datos, true);
        ApiStandIn.Start($"http://127.0.0.1:{port}/", _datos, "user@example.com", password);
        Environment.SetEnvironmentVariable("DATAHUNTER_API", $"http://127.0.0.1:{port}");
        Environment.SetEnvironmentVariable("DATAHUNTER_PASSWORD", "clave");
        return new MainViewModel();
    }

    /// <summary>
    /// Polls every 100 ms until the condition holds or the time runs out, then asserts once more,
    /// so a timeout fails the test instead of hanging it.
    /// </summary>
    private static async Task Until(Func<bool> condition, int seconds = 10)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); !condition() && DateTime.Now < end;)
        {
            await Task.Delay(100);
        }
        Assert.True(condition());
    }

    [Fact]
    public async Task CargaLosIndicadoresEnOrdenConSuSerieYColor()
    {
        var viewModel = Start(5081);
        await Until(() => viewModel.Indicadores.Count == 3);
        Assert.Equal(new[]
        {
            "Corte #FF008000 #FF008000 10,12,11,14",
            "Costura #FFFF0000 #FFFF0000 15,13,9,7",
            "Empaque #FF008000 #FF008000 5,8,9,12",
        }, viewModel.Indicadores.Select(i => $"{i.nombre} {i.EstadoColor.Color} {i.CambioColor.Color} "
            + string.Join(",", (IEnumerable<double>)i.MiniSeries.Single().Values)));
    }

    [Fact]
    public async Task AvisaSoloDeLosIndicadoresBajos()
    {
        var viewModel = Start(5082);
        await Until(() => viewModel.Indicadores.Count == 3);
        // Distinct collapses toasts repeated by later refreshes, so the test checks which
        // indicators warn, not how often.
        Assert.Equal(new[] { "Toast: Costura | Producción baja: -12%" },
            _output.ToString().Split('\n').Where(l => l.StartsWith("Toast: ")).Distinct());
    }

    [Fact]
    public async Task RefrescaCadaMinutoYConservaLaListaSiFallaLaCarga()
    {
        var viewModel = Start(5083);
        await Until(() => viewModel.Indicadores.Count == 3);
        // This payload has no nombre. The 70-second waits outlast one refresh cycle, and the list
        // must keep its previous three items.
        File.WriteAllText(_datos, "[{\"cambio\":\"+1%\",\"datosGrafico\":[]}]");
        await Until(() => _output.ToString().Contains("Error al obtener datos: JSON"), 70);
        Assert.Equal(3, viewModel.Indicadores.Count);
        // The second entry lacks datosGrafico, which gives a different error, and the list must
        // stay unchanged.
        File.WriteAllText(_datos, "[{\"nombre\":\"A\",\"cambio\":\"+1%\",\"datosGrafico\":[]},{\"nombre\":\"B\",\"cambio\":\"+1%\"}]");
        await Until(() => _output.ToString().Contains("Error al obtener datos: Value"), 70);
        Assert.Equal(3, viewModel.Indicadores.Count);
        File.WriteAllText(_datos, "[{\"nombre\":\"Nuevo\",\"cambio\":\"+1%\",\"datosGrafico\":[]}]");
        await Until(() => viewModel.Indicadores.Count == 1 && viewModel.Indicadores[0].nombre == "Nuevo", 70);
    }

    [Fact]
    public async Task UnInicioDeSesionRechazadoNoCargaLista()
    {
        var viewModel = Start(5084, "otra");
        // Expects the 401 sign-in error followed directly by the data-loading error, with nothing
        // loaded.
        await Until(() => Regex.IsMatch(_output.ToString(), "Error en autenticación: .*401.*\nError al obtener datos: "));
        Assert.Empty(viewModel.Indicadores);
    }
}
