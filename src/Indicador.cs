/*
 * Carries one indicator. Its lowercase properties are filled from the widget JSON by name, and the
 * series and brushes are assigned in code after deserialization.
 */
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using Microsoft.UI.Xaml.Media;
using System.Collections.ObjectModel;

namespace DataHunter
{
    public class Indicador
    {
        public required string nombre { get; set; }
        public string mensaje { get; set; }
        public bool bajo { get; set; }
        /// <summary>
        /// A text value. A leading minus sign makes MainViewModel paint both brushes red; otherwise
        /// they are green.
        /// </summary>
        public string cambio { get; set; }
        public string valor { get; set; }
        public string icono { get; set; }
        public List<double> datosGrafico { get; set; }

        public string fechaRegistro { get; set; }

        public ObservableCollection<ISeries> MiniSeries { get; set; }
        public SolidColorBrush EstadoColor { get; set; }
        public SolidColorBrush CambioColor { get; set; }

        public List<Axis> XAxes { get; set; }
        public List<Axis> YAxes { get; set; }

        public List<double> MiniSeriesValores { get; set; }
    }

}
