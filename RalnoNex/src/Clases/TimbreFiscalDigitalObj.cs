/*
 * Holds a SAT digital stamp and exposes its fields as validated properties over a single
 * TimbreFiscalDigital node, with a PAC reference kept beside it. Objects are built empty, wrapped
 * around an existing node, or loaded by the data layer by stamp id or invoice id. Guardar writes
 * through the data layer and adopts the id it returns. ObtenerObjetoSAT hands back the same node,
 * so property setters, persistence and SAT output all share one piece of state. ObtenerTabla,
 * Cargar and Eliminar throw NotImplementedException.
 */
using System;
using System.ComponentModel.DataAnnotations;

using RalnoNex.Clases.Sistema;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.DAO;
using RalnoNex.SAT.v33;

namespace RalnoNex.Clases
{
    /// <summary>
    /// Wraps the SAT digital stamp node. Every property reads and writes that node directly, so the
    /// node passed to the constructor is shared, not copied.
    /// </summary>
    public class TimbreFiscalDigitalObj : ObjetoBase<TimbreFiscalDigitalObj>, IObjetoSAT
    {
        /// <summary>
        /// Backing store for every SAT property. The parameterless constructor creates a fresh
        /// node, while the other constructor adopts the caller's node as is.
        /// </summary>
        private TimbreFiscalDigital timbreFiscalDigital;
        /// <summary>
        /// Lives outside the stamp node, so the object ObtenerObjetoSAT returns never carries it.
        /// Only the PAC property reads or writes this field.
        /// </summary>
        private PAC pAC;

        [Required(ErrorMessage = "Versión de timbre fiscal requerido no proporcionado.")]
        [Range(typeof(string), "0", "", ErrorMessage = "Versión de timbre fiscal inválido")]
        public string Version
        {
            get
            {
                return timbreFiscalDigital.Version;
            }
            set
            {
                timbreFiscalDigital.Version = value;
            }
        }
        [Required(ErrorMessage = "UUID del timbre fiscal requerido no proporcionado.")]
        [Range(typeof(string), "0", "", ErrorMessage = "UUID de timbre fiscal inválido")]
        public string UUID
        {
            get
            {
                return timbreFiscalDigital.UUID;
            }
            set
            {
                timbreFiscalDigital.UUID = value;
            }
        }

        /// <summary>
        /// With typeof(string), RangeAttribute compares the value itself against "12" and "50" as
        /// strings. A value passes when it sorts between those bounds, whatever its length.
        /// </summary>
        [Required(ErrorMessage = "RfcProvCertif del timbre fiscal requerido no proporcionado.")]
        [Range(typeof(string), "12", "50", ErrorMessage = "RfcProvCertif de timbre fiscal inválido")]
        public string RfcProvCertif
        {
            get
            {
                return timbreFiscalDigital.RfcProvCertif;
            }
            set
            {
                timbreFiscalDigital.RfcProvCertif = value;
            }
        }
        
        [Range(typeof(string), "0", "150", ErrorMessage = "Leyenda de timbre fiscal inválido")]
        public string Leyenda
        {
            get
            {
                return timbreFiscalDigital.Leyenda;
            }
            set
            {
                timbreFiscalDigital.Leyenda = value;
            }
        }

        [Required(ErrorMessage = "La fecha de timbrado requerido no proporcionado.")]
        public DateTime FechaTimbrado
        {
            get
            {
                return timbreFiscalDigital.FechaTimbrado;
            }
            set
            {
                timbreFiscalDigital.FechaTimbrado = value;
            }
        }

        [Required(ErrorMessage = "Sello CFD del timbre fiscal requerido no proporcionado.")]
        [Range(typeof(string), "0", "", ErrorMessage = "Sello CFD de timbre fiscal inválido")]
        public string SelloCFD
        {
            get
            {
                return timbreFiscalDigital.SelloCFD;
            }
            set
            {
                timbreFiscalDigital.SelloCFD = value;
            }
        }

        [Required(ErrorMessage = "Número de certificado del PAC del timbre fiscal requerido no proporcionado.")]
        [Range(typeof(string), "0", "", ErrorMessage = "Número de certificado del PAC del timbre fiscal inválido")]
        public string NoCertificadoSAT
        {
            get
            {
                return timbreFiscalDigital.NoCertificadoSAT;
            }
            set
            {
                timbreFiscalDigital.NoCertificadoSAT = value;
            }
        }
        
        [Required(ErrorMessage = "Sello SAT del timbre fiscal requerido no proporcionado.")]
        [Range(typeof(string), "0", "", ErrorMessage = "Sello SAT de timbre fiscal inválido")]
        public string SelloSAT
        {
            get
            {
                return timbreFiscalDigital.SelloSAT;
            }
            set
            {
                timbreFiscalDigital.SelloSAT = value;
            }
        }

        public PAC PAC
        {
            get
            {
                return pAC;
            }
            set
            {
                pAC = value;
            }
        }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        public TimbreFiscalDigitalObj()
        {
            timbreFiscalDigital = new TimbreFiscalDigital();
        }

        /// <summary>
        /// The caller's node becomes the backing store. Later changes on either side are visible to
        /// the other, and a null node makes every property throw.
        /// </summary>
        public TimbreFiscalDigitalObj(TimbreFiscalDigital timbreFiscalD)
        {
            timbreFiscalDigital = timbreFiscalD;
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// base.Guardar always receives false here, while the data layer receives the real sync
        /// flag.
        /// </summary>
        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar(false);
            // The id from the data layer replaces the current one, so a new stamp gets its id from
            // this call.
            this.Id = BDManager.SEFEL.TimbreFiscalDigital.Guardar(this, esSincronizacion);
            return this.Id;
        }

        public override bool Eliminar()
        {
            throw new NotImplementedException();
        }

        public static TimbreFiscalDigitalObj Buscar(int idTimbreFiscalDigitalCargar)
        {
            // Returns whatever the data layer finds for the stamp's own id.
            return BDManager.SEFEL.TimbreFiscalDigital.BuscarPorId(idTimbreFiscalDigitalCargar);
        }

        /// <summary>
        /// Returns the internal node itself for any version. Callers that modify it change this
        /// object.
        /// </summary>
        public object ObtenerObjetoSAT(decimal? version = null)
        {
            return this.timbreFiscalDigital;
        }

        public static TimbreFiscalDigitalObj BuscarPorIdComprobante(int idComprobante)
        {
            // Looks the stamp up by the id of the invoice it belongs to, not by its own id.
            return BDManager.SEFEL.TimbreFiscalDigital.BuscarPorIdComprobante(idComprobante);
        }
    }
}
