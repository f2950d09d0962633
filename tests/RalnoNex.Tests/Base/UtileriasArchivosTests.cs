using System;
using System.Collections.Generic;
using System.IO;
using RalnoNex.Clases.Sistema;
using Xunit;

namespace RalnoNex.Tests.Base
{
    public class UtileriasArchivosTests
    {
        [Fact]
        public void LimpiarCarpetaAntiguos_ConCarpetasAIgnorar_BorraLoViejoDeLasSubcarpetasYConservaLaRaiz()
        {
            string raiz = Path.Combine(Path.GetTempPath(), "limpieza_" + Guid.NewGuid().ToString("N"));
            var antes = DateTime.Now.AddYears(-2);
            Directory.CreateDirectory(Path.Combine(raiz, "Respaldos"));
            File.WriteAllText(Path.Combine(raiz, "Respaldos", "respaldo.bak"), "r");
            Directory.CreateDirectory(Path.Combine(raiz, "Logs"));
            string logViejo = Path.Combine(raiz, "Logs", "viejo.log");
            File.WriteAllText(logViejo, "v");
            File.SetLastWriteTime(logViejo, antes);
            string vacia = Path.Combine(raiz, "Vacia");
            Directory.CreateDirectory(vacia);
            Directory.SetLastWriteTime(vacia, antes);
            Directory.SetLastWriteTime(raiz, antes);
            try
            {
                Utilerias.LimpiarCarpetaAntiguos(raiz, DateTime.Now.AddDays(-1), true, 0, new List<string> { "Respaldos" });

                Assert.True(File.Exists(Path.Combine(raiz, "Respaldos", "respaldo.bak")));
                Assert.False(File.Exists(logViejo));
                Assert.False(Directory.Exists(vacia));
            }
            finally
            {
                if (Directory.Exists(raiz))
                {
                    Directory.Delete(raiz, true);
                }
            }
        }
    }
}
