using Newtonsoft.Json;
using RalnoNex.Clases.POCOS;
using RalnoNex.DAO;
using RalnoNex.Enums;
using RalnoNex.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace RalnoNex.Clases
{
    /// <summary>
    /// Complemento de recepción de pagos (Pagos 2.0) de un comprobante de tipo P: los pagos que
    /// ampara y sus totales (en PropiedadesJsonStr).
    /// </summary>
    public class ComplementoPagoObj : IObjetoSAT
    {
        private ComprobanteObj comprobante;
        private List<PagosPagoObj> pagos;

        // Comprobante de tipo P que lleva el complemento
        public ComprobanteObj Comprobante
        {
            get => comprobante;
            set => comprobante = value;
        }

        public Guid Guid { get; set; }

        public Estatus Estatus { get; set; }

        // Fecha, serie y folio que recibe el comprobante de pago al registrarse
        public DateTime Fecha { get; set; }

        public string Serie { get; set; }

        public string Folio { get; set; }

        // Pagos que ampara el complemento
        public List<PagosPagoObj> Pagos
        {
            get => pagos;
            set => pagos = value;
        }

        // Propiedades adicionales en JSON (PropiedadesJsonComplementoPago: totales de los pagos)
        public string PropiedadesJsonStr { get; set; }

        public ComplementoPagoObj()
        {
            pagos = new List<PagosPagoObj>();
            Estatus = Estatus.Activo;
        }

        /// <summary>
        /// Guarda el comprobante de pago y el complemento con sus pagos
        /// </summary>
        /// <returns>Guid del complemento guardado</returns>
        public Guid Guardar(bool esSincronizacion = false)
        {
            return BDManager.SEFEL.ComplementoPago.Guardar(this, esSincronizacion);
        }

        /// <summary>
        /// Nodo pago20:Pagos (Pagos 2.0) con los totales y un Pago por cada pago del complemento,
        /// como XmlElement[] para ComprobanteComplemento.Any. El namespace pago20 y su
        /// schemaLocation los declara el comprobante.
        /// </summary>
        public object ObtenerObjetoSAT(decimal? version = null)
        {
            PropiedadesJsonComplementoPago propiedadesJson = string.IsNullOrEmpty(PropiedadesJsonStr) ? new PropiedadesJsonComplementoPago() : JsonConvert.DeserializeObject<PropiedadesJsonComplementoPago>(PropiedadesJsonStr);

            Pagos20 pagosSAT = new Pagos20()
            {
                Totales = propiedadesJson?.PagosTotales,
                Pago = pagos.Select(pago => pago.ObtenerObjetoSATSimple20()).ToArray()
            };

            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("pago20", "http://www.sat.gob.mx/Pagos20");

            XmlDocument xmlDocument = new XmlDocument();
            using (StringWriter stringWriter = new StringWriter())
            {
                new XmlSerializer(typeof(Pagos20)).Serialize(stringWriter, pagosSAT, namespaces);
                xmlDocument.LoadXml(stringWriter.ToString());
            }

            return new XmlElement[] { xmlDocument.DocumentElement };
        }
    }
}
