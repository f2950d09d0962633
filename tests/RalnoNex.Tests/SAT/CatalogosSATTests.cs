using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using RalnoNex.Clases.Sistema;
using RalnoNex.SAT.v33;
using RalnoNex.SAT.v33.ComercioExterior11;
using Xunit;

namespace RalnoNex.Tests.Sat
{
    /// <summary>
    /// Pone los catálogos de muestra que la biblioteca copia a Resources/ de la salida donde el código los lee:
    /// en Linux "&lt;salida&gt;\Resources\c_X.txt" es un solo archivo con ese nombre en la carpeta de arriba.
    /// </summary>
    public class CatalogosSATFixture
    {
        public CatalogosSATFixture()
        {
            if (Path.DirectorySeparatorChar != '\\')
            {
                foreach (string archivo in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "c_*.txt"))
                    File.Copy(archivo, Utilerias.ObtenerRutaActual() + @"\Resources\" + Path.GetFileName(archivo), true);
            }
            // ComprobanteManager guarda cada catálogo leído para todo el proceso: se vacían para que se lean de estos archivos
            foreach (string campo in new[] { "_listaCPsSAT", "_listaEstadosSAT", "_listaMuniciposSAT", "_listaLocalidadesSAT", "_listaColoniasSAT" })
                typeof(ComprobanteManager).GetField(campo, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    /// <summary>
    /// Búsqueda del domicilio y la colonia por código postal (ComprobanteManager) y lectura de otros catálogos
    /// (Utilerias.SAT) sobre las muestras de RalnoNex/Resources.
    /// </summary>
    [Collection("SAT")]
    public class CatalogosSATTests : IClassFixture<CatalogosSATFixture>
    {
        [Fact]
        public async Task CodigoPostalDelCatalogo_DaEstadoMunicipioLocalidadYColonia()
        {
            var domicilio = await ComprobanteManager.ObtenerDomicilioPorCodigoPostal("37160");

            Assert.Equal(Tuple.Create(c_CodigoPostal.Item37160, c_Pais.MEX, c_Estado.GUA, c_Municipio.Item020, "07"), domicilio);
            // La colonia por su nombre (sin distinguir mayúsculas); un nombre que no está da la primera del código postal
            Assert.Equal(c_Colonia.Item0002, await ComprobanteManager.BuscarColonia("VALLE DEL CAMPESTRE", domicilio.Item1));
            Assert.Equal(c_Colonia.Item0001, await ComprobanteManager.BuscarColonia("Otra", domicilio.Item1));
        }

        [Fact]
        public async Task CodigoPostalFueraDelCatalogo_DaLosValoresPorOmision()
        {
            Assert.Null(await ComprobanteManager.ObtenerDomicilioPorCodigoPostal("99999"));
            Assert.Equal((c_Colonia)0, await ComprobanteManager.BuscarColonia("Zona Centro", c_CodigoPostal.Item00000));
        }

        [Fact]
        public async Task OtrosCatalogos_SeLeenEnLatin1_YMaterialPeligroso31TomaSuPropioArchivo()
        {
            var productos = await Utilerias.SAT.ObtenerClavesProdSAT();

            Assert.True(Utilerias.SAT.ExisteArchivoSAT);
            Assert.Contains(Tuple.Create("84111506", "Servicios de facturación"), productos);
            Assert.DoesNotContain((await Utilerias.SAT.ObtenerClavesMaterialPeligroso()), m => m.Item1 == "1202");
            Assert.Contains((await Utilerias.SAT.ObtenerClavesMaterialPeligroso("3.1")), m => m.Item1 == "1202" && m.Item2 == "Combustible para motores diésel");
        }
    }
}
