/*
 * Polls a web service once a minute. Each round signs in for a bearer token, fetches the indicator
 * list with it, adds a line series and a red or green brush to each indicator, then replaces the
 * bound Indicadores collection. Authenticate has to finish before CargarDatos, because the data
 * request reads the token stored in _token. Failures in either step are caught and written to the
 * console, so the timer keeps running.
 */
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using Microsoft.UI.Xaml;
using System.Collections.ObjectModel;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System;
using Microsoft.Toolkit.Uwp.Notifications;
using LiveChartsCore.SkiaSharpView.Painting.Effects;
using SkiaSharp;

namespace DataHunter
{
    public class MainViewModel
    {
        /// <summary>
        /// One client serves every sign-in and data request for the life of the view model.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient();
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// The base address and credentials come from environment variables, with fixed defaults
        /// when a variable is unset.
        /// </summary>
        private readonly string _api = Environment.GetEnvironmentVariable("DATAHUNTER_API") ?? "https://api.example";
        private readonly string _usuario = Environment.GetEnvironmentVariable("DATAHUNTER_USER") ?? "user@example.com";
        private readonly string _clave = Environment.GetEnvironmentVariable("DATAHUNTER_PASSWORD") ?? "YOUR_PASSWORD";
        private const string ApiUrl = "/api/orden-produccion/ordenes/area/widget";
        public ObservableCollection<Indicador> Indicadores { get; set; } = new ObservableCollection<Indicador>();
        /// <summary>
        /// Holds the full Authorization value, including the "Bearer " prefix. It stays null until
        /// a sign-in succeeds.
        /// </summary>
        private string _token;
        public MainViewModel()
        {
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(60)
            };
            // Every tick signs in again before loading, so a new token is fetched each minute.
            _timer.Tick += async (s, e) => await AuthenticateAndLoadData();
            _timer.Start();
            // This call is not awaited, so the constructor returns at once and the first load
            // starts now instead of after the first 60-second tick.
            AuthenticateAndLoadData();
        }
        private async Task AuthenticateAndLoadData()
        {
            await Authenticate();
            await CargarDatos();
        }
        private async Task Authenticate()
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, _api + "/api/auth/signin");
                var content = new StringContent(JsonSerializer.Serialize(new { username = _usuario, password = _clave }), Encoding.UTF8, "application/json");
                request.Content = content;
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var jsonResponse = await response.Content.ReadAsStringAsync();
                var jsonDocument = JsonDocument.Parse(jsonResponse);
                // Reads the "token" string from the response root. A missing property throws and
                // lands in the catch below.
                _token = "Bearer " + jsonDocument.RootElement.GetProperty("token").GetString();
            }
            catch (Exception ex)
            {
                // On failure _token keeps its previous value, and the data request still runs with
                // it.
                Console.WriteLine("Error en autenticación: " + ex.Message);
            }
        }
        private async Task CargarDatos()
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, _api + ApiUrl);
                request.Headers.Add("Authorization", _token);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var jsonResponse = await response.Content.ReadAsStringAsync();
                // No serializer options are passed, so JSON keys must match the property names
                // exactly, including case. A literal null body yields null and leaves the current
                // list as it was.
                var indicadores = JsonSerializer.Deserialize<List<Indicador>>(jsonResponse);
                if (indicadores != null)
                {
                    foreach (var indicador in indicadores)
                    {
                        indicador.MiniSeries = new ObservableCollection<ISeries>
                        {
                            new LineSeries<double>
                            {
                                // Copies datosGrafico into a new collection for the chart. A
                                // missing datosGrafico throws here, and the whole batch is
                                // dropped.
                                Values = new ObservableCollection<double>(indicador.datosGrafico),
                                Stroke = new SolidColorPaint { Color = SKColors.Green, StrokeThickness = 2 },                        
                                GeometrySize = 3,
                                LineSmoothness = 0.5
                            }
                        };
                        // A value such as "-3%" starts with a minus and gives red; "+3%" or "3%"
                        // gives green.
                        indicador.EstadoColor = new Microsoft.UI.Xaml.Media.SolidColorBrush(indicador.cambio.StartsWith("-") ? Microsoft.UI.Colors.Red : Microsoft.UI.Colors.Green);

                        // This runs on every load, so an indicator that stays flagged raises a new
                        // toast each minute.
                        if (indicador.bajo )
                        {
                            ShowNotification(indicador.nombre, indicador.mensaje + ": " + indicador.cambio);
                        }
                        indicador.CambioColor = indicador.EstadoColor;
                    }
                    // Clearing only after the whole batch is built keeps the last good list
                    // visible when a request or an indicator fails.
                    Indicadores.Clear();
                    indicadores.ForEach(Indicadores.Add);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al obtener datos: " + ex.Message);
            }
        }
        private void ShowNotification(string title, string message)
        {
            new ToastContentBuilder()
                    .AddText(title)
                    .AddText(message)
                    .Show();
        }
    }
}
