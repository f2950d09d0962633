/*
 * Represents an invoice issuer. RFC and name live in a wrapped ComprobanteEmisor; addresses, tax
 * regime, credentials, certificate and key files, key password, logo and email are kept in fields.
 * The static methods, plus the instance Guardar, Eliminar and GuardarRegimenFisal, pass straight
 * through to the Emisor DAO. ObtenerObjetoSAT copies the current regime into the wrapped object
 * and returns that instance, and ObtenerContenidoArchivoPEM turns the stored encrypted key into
 * PEM text.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using RalnoNex.Clases.Sistema;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using RalnoNex.SAT;
using RalnoNex.SAT.v33;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace RalnoNex.Clases
{
    public class Emisor : ObjetoBase<Emisor>, IObjetoSAT
    {
        /// <summary>
        /// Holds RFC and Nombre. It is created in the constructor, so both properties are usable
        /// right after construction.
        /// </summary>
        private ComprobanteEmisor comprobanteEmisor;
        private Ubicacion domicilioFiscal;
        private Ubicacion expedidoEn;
        private c_RegimenFiscal regimenFiscal;
        private List<EmisorCredencial> credenciales;
        private byte[] archivoCER;
        private byte[] archivoKEY;
        private string nombreArchivoCER;
        private string nombreArchivoKEY;
        private string contraseniaFIEL;
        private byte[] logo;
        private string correo;

        public Ubicacion DomicilioFiscal { get => domicilioFiscal; set => domicilioFiscal = value; }
        public Ubicacion ExpedidoEn { get => expedidoEn; set => expedidoEn = value; }
        public c_RegimenFiscal RegimenFiscal { get => regimenFiscal; set => regimenFiscal = value; }
        public List<EmisorCredencial> Credenciales { get => credenciales; set => credenciales = value; }
        [Required(ErrorMessage = "El RFC del emisor requerido no proporcionado.")]
        [Range(typeof(string), "10", "13", ErrorMessage = "El RFC del emisor no especificado o no cumple con el rango de tamaño de caracteres.")]
        public string RFC { get => comprobanteEmisor.Rfc; set => comprobanteEmisor.Rfc = value; }
        [Range(typeof(string), "1", "", ErrorMessage = "Nombre de emisor inválido.")]
        public string Nombre { get => comprobanteEmisor.Nombre; set => comprobanteEmisor.Nombre = value; }
        public byte[] ArchivoCER { get => archivoCER; set => archivoCER = value; }
        public byte[] ArchivoKEY { get => archivoKEY; set => archivoKEY = value; }
        public string NombreArchivoCER { get => nombreArchivoCER; set => nombreArchivoCER = value; }
        public string NombreArchivoKEY { get => nombreArchivoKEY; set => nombreArchivoKEY = value; }
        public string ContraseniaFIEL { get => contraseniaFIEL; set => contraseniaFIEL = value; }
        public byte[] Logo { get => logo; set => logo = value; }
        public string Correo { get => correo; set => correo = value; }

        public override NombreTipoTabla ObtenerTabla()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each constructor path leaves the issuer active and not deleted, with an empty credential
        /// list. A null expedidoEn is stored as given.
        /// </summary>
        public Emisor(c_RegimenFiscal regimenFiscal, Ubicacion domicilioFiscal, Ubicacion expedidoEn = null)
        {
            this.domicilioFiscal = domicilioFiscal;
            ExpedidoEn = expedidoEn;
            this.regimenFiscal = regimenFiscal;
            comprobanteEmisor = new ComprobanteEmisor();
            credenciales = new List<EmisorCredencial>();
            Estatus = Estatus.Activo;
            Eliminado = false;
        }

        /// <summary>
        /// Defaults to regime 612 with no addresses.
        /// </summary>
        public Emisor() : this(c_RegimenFiscal.PersonasFisicasConActividadesEmpresarialesYProfesionales, null, null)
        {
        }

        public override void Cargar(int idObjeto)
        {
            throw new NotImplementedException();
        }

        public override int Guardar(bool esSincronizacion = false)
        {
            base.Guardar(false);
            // Runs after the base save and before the DAO save: spaces and hyphens are removed and
            // letters upper-cased, so " abc-010101 xy1" is stored as "ABC010101XY1". A null RFC
            // throws here.
            RFC = RFC.Trim().Replace(" ", "").Replace("-", "").ToUpper();
            Id = RalnoNex.DAO.BDManager.SEFEL.Emisor.Guardar(this, esSincronizacion);
            return Id;
        }

        public override bool Eliminar()
        {
            // Deletes by the current Id, so the issuer must already have been saved or loaded.
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.Eliminar(Id);
        }

        /// <summary>
        /// The ligero flag is passed to the DAO unchanged.
        /// </summary>
        public static Emisor Buscar(int idEmisorCargar, bool ligero = false)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.BuscarPorId(idEmisorCargar, ligero);
        }

        public static bool Eliminar(int idEmisorEliminar)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.Eliminar(idEmisorEliminar);
        }

        /// <summary>
        /// By default only active, non-deleted issuers of the given server user are listed.
        /// </summary>
        public static List<Emisor> ObtenerLista(int idUsuarioServidor, bool soloActivos = true, bool descartarEliminados = true, bool ligero = false)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.ObtenerLista(idUsuarioServidor, soloActivos, descartarEliminados, ligero);
        }

        public static Emisor BuscarPorGuid(Guid guid)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.BuscarPorGuid(guid);
        }

        public object ObtenerObjetoSAT(decimal? version = null)
        {
            _ = DomicilioFiscal;
            _ = ExpedidoEn;
            // The regime is copied on each call, so a RegimenFiscal change is picked up by the
            // next export. The returned object is the wrapped instance, not a copy.
            comprobanteEmisor.RegimenFiscal = ObtenerRegimenFiscalSAT();
            return comprobanteEmisor;
        }

        private c_RegimenFiscal ObtenerRegimenFiscalSAT()
        {
            return regimenFiscal;
        }

        public bool GuardarRegimenFisal()
        {
            // Sends only the single regime held here, keyed by Id, so it belongs after Guardar has
            // set Id.
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.GuardarRegimenesFiscales(Id, regimenFiscal);
        }

        public static Emisor BuscarPorRFC(int idUsuarioServidor, string rfcBuscar)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.BuscarPorRFC(idUsuarioServidor, rfcBuscar);
        }

        public string ObtenerContenidoArchivoPEM()
        {
            string password = contraseniaFIEL;
            var privateKeyBits = archivoKEY;
            // BouncyCastle decrypts the encrypted PKCS#8 key bytes with the FIEL password. A null
            // password throws before the call, and a wrong password or malformed key makes
            // DecryptKey throw.
            AsymmetricKeyParameter parm = PrivateKeyFactory.DecryptKey(password.ToCharArray(), privateKeyBits);
            var stringWriter = new StringWriter();
            PemWriter writer = new(stringWriter);
            // Writes the decrypted key as PEM text. Closing the StringWriter does not stop
            // ToString from returning what was written.
            writer.WriteObject(parm);
            stringWriter.Close();

            return stringWriter.ToString();
        }

        public static byte[] ObtenerLogo(int idEmisor)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.ObtenerLogo(idEmisor);
        }

        public static byte[] ObtenerArchivoKey(int idEmisor)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.ObtenerArchivoKey(idEmisor);
        }

        /// <summary>
        /// Looks up by RFC alone, with no server-user filter, unlike BuscarPorRFC.
        /// </summary>
        public static int ObtenerIdPorRFC(string rFC)
        {
            return RalnoNex.DAO.BDManager.SEFEL.Emisor.ObtenerIdPorRFC(rFC);
        }
    }
}
