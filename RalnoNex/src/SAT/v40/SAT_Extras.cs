using RalnoNex.Clases.Sistema;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RalnoNex.SAT.v40
{
    public static class Config
    {
        public static int NumDecimales = 2;

        public static string FormatoDefault = "#0.00";
    }


    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/4")]
    public class ComprobanteInformacionGlobal
    {

        private c_Periodicidad periodicidadField;

        private c_Meses mesesField;

        private short añoField;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public c_Periodicidad Periodicidad
        {
            get
            {
                return this.periodicidadField;
            }
            set
            {
                this.periodicidadField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public c_Meses Meses
        {
            get
            {
                return this.mesesField;
            }
            set
            {
                this.mesesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public short Año
        {
            get
            {
                return this.añoField;
            }
            set
            {
                this.añoField = value;
            }
        }
    }


    public class ComprobanteReceptor40 : Interfaces.IReceptor
    {

        private string rfcField;

        private string nombreField;

        private string domicilioFiscalReceptorField;

        private v33.c_Pais residenciaFiscalField;

        private bool residenciaFiscalFieldSpecified;

        private string numRegIdTribField;

        private v33.c_RegimenFiscal regimenFiscalReceptorField;

        private v33.c_UsoCFDI usoCFDIField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Rfc
        {
            get
            {
                return this.rfcField;
            }
            set
            {
                this.rfcField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Nombre
        {
            get
            {
                return this.nombreField;
            }
            set
            {
                this.nombreField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DomicilioFiscalReceptor
        {
            get
            {
                return this.domicilioFiscalReceptorField;
            }
            set
            {
                this.domicilioFiscalReceptorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public v33.c_Pais ResidenciaFiscal
        {
            get
            {
                return this.residenciaFiscalField;
            }
            set
            {
                this.residenciaFiscalField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResidenciaFiscalSpecified
        {
            get
            {
                return this.residenciaFiscalFieldSpecified;
            }
            set
            {
                this.residenciaFiscalFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NumRegIdTrib
        {
            get
            {
                if (!string.IsNullOrEmpty(this.numRegIdTribField))
                {
                    return this.numRegIdTribField;
                }

                return null;
            }
            set
            {
                this.numRegIdTribField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public v33.c_RegimenFiscal RegimenFiscalReceptor
        {
            get
            {
                return this.regimenFiscalReceptorField;
            }
            set
            {
                this.regimenFiscalReceptorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public v33.c_UsoCFDI UsoCFDI
        {
            get
            {
                return this.usoCFDIField;
            }
            set
            {
                this.usoCFDIField = value;
            }
        }
    }

    public class ComprobanteConcepto40
    {
        private v33.ComprobanteConceptoImpuestos impuestosField;
        public v33.ComprobanteConceptoImpuestos Impuestos
        {
            get
            {
                return this.impuestosField;
            }
            set
            {
                this.impuestosField = value;
            }
        }

        private ComprobanteConceptoACuentaTerceros aCuentaTercerosField;
        public ComprobanteConceptoACuentaTerceros ACuentaTerceros
        {
            get
            {
                return this.aCuentaTercerosField;
            }
            set
            {
                this.aCuentaTercerosField = value;
            }
        }
        private v33.ComprobanteConceptoInformacionAduanera[] informacionAduaneraField;

        [System.Xml.Serialization.XmlElementAttribute("InformacionAduanera")]
        public v33.ComprobanteConceptoInformacionAduanera[] InformacionAduanera
        {
            get
            {
                return this.informacionAduaneraField;
            }
            set
            {
                this.informacionAduaneraField = value;
            }
        }

        private v33.ComprobanteConceptoCuentaPredial[] cuentaPredialField;

        [System.Xml.Serialization.XmlElementAttribute("CuentaPredial")]
        public v33.ComprobanteConceptoCuentaPredial[] CuentaPredial
        {
            get
            {
                return this.cuentaPredialField;
            }
            set
            {
                this.cuentaPredialField = value;
            }
        }

        private v33.ComprobanteConceptoComplementoConcepto complementoConceptoField;

        public v33.ComprobanteConceptoComplementoConcepto ComplementoConcepto
        {
            get
            {
                return this.complementoConceptoField;
            }
            set
            {
                this.complementoConceptoField = value;
            }
        }

        private v33.ComprobanteConceptoParte[] parteField;

        [System.Xml.Serialization.XmlElementAttribute("Parte")]
        public v33.ComprobanteConceptoParte[] Parte
        {
            get
            {
                return this.parteField;
            }
            set
            {
                this.parteField = value;
            }
        }

        private string claveProdServField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ClaveProdServ
        {
            get
            {
                return this.claveProdServField;
            }
            set
            {
                this.claveProdServField = value;
            }
        }

        private string noIdentificacionField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NoIdentificacion
        {
            get
            {
                return this.noIdentificacionField;
            }
            set
            {
                this.noIdentificacionField = value;
            }
        }

        private decimal cantidadField;

        [System.Xml.Serialization.XmlIgnore]
        public decimal Cantidad
        {
            get
            {
                return this.cantidadField;
            }
            set
            {
                this.cantidadField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("Cantidad")]
        public string CantidadFormateadoString
        {
            get
            {
                if (ClaveProdServ == "84111506" && ClaveUnidad == "ACT" && cantidadField == 1m ||
                   ClaveProdServ == "84111505" && ClaveUnidad == "ACT" && cantidadField == 1m)
                    return "1";

                //6 decimales
                return Cantidad.ToString("#0.000000");


            }
            set
            {
                this.Cantidad = Convert.ToDecimal(value);
            }
        }

        private string claveUnidadField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ClaveUnidad
        {
            get
            {
                return claveUnidadField;
            }
            set
            {
                claveUnidadField = value;
            }
        }

        private string unidadField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Unidad
        {
            get
            {
                return this.unidadField;
            }
            set
            {
                this.unidadField = value;
            }
        }

        private string descripcionField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Descripcion
        {
            get
            {
                return this.descripcionField;
            }
            set
            {
                this.descripcionField = value;
            }
        }

        private decimal valorUnitarioField;

        [System.Xml.Serialization.XmlIgnore]
        public decimal ValorUnitario
        {
            get
            {
                return this.valorUnitarioField;
            }
            set
            {
                this.valorUnitarioField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("ValorUnitario")]
        public string ValorUnitarioFormateadoString
        {
            get
            {
                return this.ValorUnitario > 0m ? ValorUnitario.ToString("#0.000000") : "0";
            }
            set
            {
                this.ValorUnitario = Convert.ToDecimal(value);
            }
        }


        /// <summary>
        /// Clona todas las propiedades de la clase comprobanteconceptoV33 en v40 excepto las que sean ya en v40
        /// </summary>
        public static object Clonar(v33.ComprobanteConcepto concep)
        {
            var quee = new ComprobanteConcepto40
            {
                Cantidad = concep.Cantidad,
                ClaveProdServ = concep.ClaveProdServ,
                ClaveUnidad = concep.ClaveUnidad,
                ComplementoConcepto = concep.ComplementoConcepto,
                c_MonedaComprobante = concep.c_MonedaComprobante,
                Descripcion = concep.Descripcion,
                Descuento = concep.Descuento,
                descuentoFieldSpecified = concep.DescuentoSpecified,
                Importe = concep.Importe,
                
                Impuestos = concep.Impuestos,
                InformacionAduanera = concep.InformacionAduanera,

                NoIdentificacion = concep.NoIdentificacion,
                DescuentoSpecified = concep.DescuentoSpecified,
                Unidad = concep.Unidad,
                Parte = concep.Parte,
                ValorUnitario = concep.ValorUnitario,
            };


            if (concep.CuentaPredial != null)
                quee.CuentaPredial = new System.Collections.Generic.List<RalnoNex.SAT.v33.ComprobanteConceptoCuentaPredial> { concep.CuentaPredial }.ToArray();
            
            return quee;
        }

        private decimal importeField;

        /// <summary>
        /// Importe del concepto sin implementar las reglas de importes para la creacion dle XMl, para poder visualizar el importe real sin modificarse
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public decimal Importe
        {
            get
            {
                return this.importeField;
            }
            set
            {
                this.importeField = value;
            }
        }

        /// <summary>
        /// Importe del concepto con implementaciones de importe para el xml del SAT
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Importe")]
        public string ImporteFormateadoString
        {
            get
            {

                if (c_MonedaComprobante is null)
                    throw new System.Exception("Tipo moneda no especifado al concepto");


                if (Importe > 0)
                {
                    switch ((SAT.v33.c_Moneda)c_MonedaComprobante)
                    {
                        case SAT.v33.c_Moneda.MXN:
                        case SAT.v33.c_Moneda.USD:
                        case SAT.v33.c_Moneda.XXX:
                            var TruncarSAT = ComprobanteManager.TruncarSAT(Importe, Config.NumDecimales);

                            return TruncarSAT.ToString(Config.FormatoDefault);

                        default:
                            throw new System.Exception($"Tipo moneda {(SAT.v33.c_Moneda)c_MonedaComprobante} no registrada en obtener importe");
                    }
                }
                else
                    return string.Format("0");
            }
            set
            {
                this.Importe = Convert.ToDecimal(value);
            }
        }

        private decimal descuentoField;

        private bool descuentoFieldSpecified;

        [System.Xml.Serialization.XmlIgnore]
        public decimal Descuento
        {
            get
            {
                return this.descuentoField;
            }
            set
            {
                this.descuentoField = value;
                this.descuentoFieldSpecified = value > 0;
            }
        }

        [System.Xml.Serialization.XmlAttribute("Descuento")]
        public string DescuentoFormateadoString
        {
            get
            {
                if ( descuentoFieldSpecified)
                {
                    if(c_MonedaComprobante is null)
                        throw new System.Exception("Tipo moneda no especifado al concepto");


                    if (Descuento > 0)
                    {

                        switch ((SAT.v33.c_Moneda)c_MonedaComprobante)
                        {
                            case SAT.v33.c_Moneda.MXN:
                            case SAT.v33.c_Moneda.USD:
                            case SAT.v33.c_Moneda.XXX:


                                var TruncarSAT = ComprobanteManager.TruncarSAT(Descuento, Config.NumDecimales);

                                return TruncarSAT.ToString(Config.FormatoDefault);

                            default:
                                throw new System.Exception($"Tipo moneda {(SAT.v33.c_Moneda)c_MonedaComprobante} no registrada en obtener Descuento");

                        }

                    }
                    else
                        return string.Format("0");
                }

                return null;
            }
            set
            {
                this.Descuento = Convert.ToDecimal(value);
            }
        }

        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescuentoSpecified
        {
            get
            {
                return this.descuentoFieldSpecified;
            }
            set
            {
                this.descuentoFieldSpecified = value;
            }
        }

        private c_ObjetoImp objetoImpField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public c_ObjetoImp ObjetoImp
        {
            get
            {
                return this.objetoImpField;
            }
            set
            {
                this.objetoImpField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int? c_MonedaComprobante { get; set; }
    }



    public class ComprobanteConceptoACuentaTerceros
    {

        private string rfcACuentaTercerosField;

        private string nombreACuentaTercerosField;

        private v33.c_RegimenFiscal regimenFiscalACuentaTercerosField;

        private string domicilioFiscalACuentaTercerosField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RfcACuentaTerceros
        {
            get
            {
                return this.rfcACuentaTercerosField;
            }
            set
            {
                this.rfcACuentaTercerosField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NombreACuentaTerceros
        {
            get
            {
                return this.nombreACuentaTercerosField;
            }
            set
            {
                this.nombreACuentaTercerosField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public v33.c_RegimenFiscal RegimenFiscalACuentaTerceros
        {
            get
            {
                return this.regimenFiscalACuentaTercerosField;
            }
            set
            {
                this.regimenFiscalACuentaTercerosField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DomicilioFiscalACuentaTerceros
        {
            get
            {
                return this.domicilioFiscalACuentaTercerosField;
            }
            set
            {
                this.domicilioFiscalACuentaTercerosField = value;
            }
        }
    }

}
