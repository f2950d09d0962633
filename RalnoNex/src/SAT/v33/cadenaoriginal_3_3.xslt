<?xml version="1.0" encoding="UTF-8"?>
<!--
  Cadena original del CFDI 3.3 (Anexo 20), con los complementos que genera el sistema para 3.3:
  pagos 1.0, comercio exterior 1.1 y carta porte 2.0. No incluye otras hojas, para que también
  funcione cargada desde texto (ComprobanteManager.GenerarCadenaOriginalCadenaXMLCore).
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
  xmlns:cfdi="http://www.sat.gob.mx/cfd/3"
  xmlns:tfd="http://www.sat.gob.mx/TimbreFiscalDigital"
  xmlns:pago10="http://www.sat.gob.mx/Pagos"
  xmlns:cce11="http://www.sat.gob.mx/ComercioExterior11"
  xmlns:cartaporte20="http://www.sat.gob.mx/CartaPorte20" exclude-result-prefixes="cfdi tfd pago10 cce11 cartaporte20">

  <xsl:output method="text" version="1.0" encoding="UTF-8" indent="no"/>

  <!-- Utilerías (Anexo 20): cada dato va precedido de "|", los opcionales sólo si el atributo
       existe, y los espacios se normalizan. -->
  <xsl:template name="Requerido">
    <xsl:param name="valor"/>|<xsl:call-template name="ManejaEspacios"><xsl:with-param name="s" select="$valor"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="Opcional">
    <xsl:param name="valor"/>
    <xsl:if test="$valor">|<xsl:call-template name="ManejaEspacios"><xsl:with-param name="s" select="$valor"/></xsl:call-template></xsl:if>
  </xsl:template>
  <xsl:template name="ManejaEspacios">
    <xsl:param name="s"/>
    <xsl:value-of select="normalize-space(string($s))"/>
  </xsl:template>

  <!-- La cadena empieza y termina con "||". El Timbre Fiscal Digital y la Addenda no forman
       parte de la cadena del comprobante. -->
  <xsl:template match="/">|<xsl:apply-templates select="/cfdi:Comprobante"/>||</xsl:template>
  <xsl:template match="tfd:TimbreFiscalDigital"/>

  <!-- CFDI 3.3 -->
  <xsl:template match="cfdi:Comprobante">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Version"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Serie"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Folio"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Fecha"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@FormaPago"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NoCertificado"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CondicionesDePago"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@SubTotal"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Descuento"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Moneda"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TipoCambio"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Total"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoDeComprobante"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@MetodoPago"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@LugarExpedicion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Confirmacion"/></xsl:call-template>
    <xsl:for-each select="./cfdi:CfdiRelacionados">
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoRelacion"/></xsl:call-template>
      <xsl:for-each select="./cfdi:CfdiRelacionado">
        <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@UUID"/></xsl:call-template>
      </xsl:for-each>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:Emisor">
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Rfc"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Nombre"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@RegimenFiscal"/></xsl:call-template>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:Receptor">
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Rfc"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Nombre"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ResidenciaFiscal"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumRegIdTrib"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@UsoCFDI"/></xsl:call-template>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:Conceptos/cfdi:Concepto">
      <xsl:call-template name="cfdi-Concepto"/>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:Impuestos">
      <xsl:for-each select="./cfdi:Retenciones/cfdi:Retencion">
        <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Impuesto"/></xsl:call-template>
        <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Importe"/></xsl:call-template>
      </xsl:for-each>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TotalImpuestosRetenidos"/></xsl:call-template>
      <xsl:for-each select="./cfdi:Traslados/cfdi:Traslado">
        <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Impuesto"/></xsl:call-template>
        <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoFactor"/></xsl:call-template>
        <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TasaOCuota"/></xsl:call-template>
        <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Importe"/></xsl:call-template>
      </xsl:for-each>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TotalImpuestosTrasladados"/></xsl:call-template>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:Complemento">
      <xsl:apply-templates select="./*"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cfdi-Concepto">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ClaveProdServ"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NoIdentificacion"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Cantidad"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ClaveUnidad"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Unidad"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Descripcion"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ValorUnitario"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Importe"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Descuento"/></xsl:call-template>
    <xsl:for-each select="./cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado">
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Base"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Impuesto"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoFactor"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TasaOCuota"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Importe"/></xsl:call-template>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:Impuestos/cfdi:Retenciones/cfdi:Retencion">
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Base"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Impuesto"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoFactor"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TasaOCuota"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Importe"/></xsl:call-template>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:InformacionAduanera">
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumeroPedimento"/></xsl:call-template>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:CuentaPredial">
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Numero"/></xsl:call-template>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:ComplementoConcepto">
      <xsl:apply-templates select="./*"/>
    </xsl:for-each>
    <xsl:for-each select="./cfdi:Parte">
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ClaveProdServ"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NoIdentificacion"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Cantidad"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Unidad"/></xsl:call-template>
      <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Descripcion"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ValorUnitario"/></xsl:call-template>
      <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Importe"/></xsl:call-template>
      <xsl:for-each select="./cfdi:InformacionAduanera">
        <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumeroPedimento"/></xsl:call-template>
      </xsl:for-each>
    </xsl:for-each>
  </xsl:template>

  <!-- Complemento de pagos 1.0 -->
  <xsl:template match="pago10:Pagos">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Version"/></xsl:call-template>
    <xsl:for-each select="./pago10:Pago">
      <xsl:call-template name="pago10-Pago"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="pago10-Pago">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@FechaPago"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@FormaDePagoP"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@MonedaP"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TipoCambioP"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Monto"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumOperacion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@RfcEmisorCtaOrd"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NomBancoOrdExt"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CtaOrdenante"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@RfcEmisorCtaBen"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CtaBeneficiario"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TipoCadPago"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CertPago"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CadPago"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@SelloPago"/></xsl:call-template>
    <xsl:for-each select="./pago10:DoctoRelacionado">
      <xsl:call-template name="pago10-DoctoRelacionado"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="pago10-DoctoRelacionado">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@IdDocumento"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Serie"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Folio"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@MonedaDR"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TipoCambioDR"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@MetodoDePagoDR"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumParcialidad"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ImpSaldoAnt"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ImpPagado"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ImpSaldoInsoluto"/></xsl:call-template>
  </xsl:template>

  <!-- Complemento de Comercio Exterior 1.1 -->
  <xsl:template match="cce11:ComercioExterior">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Version"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@MotivoTraslado"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoOperacion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ClaveDePedimento"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CertificadoOrigen"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumCertificadoOrigen"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumeroExportadorConfiable"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Incoterm"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Subdivision"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Observaciones"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TipoCambioUSD"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TotalUSD"/></xsl:call-template>
    <xsl:for-each select="./cce11:Emisor">
      <xsl:call-template name="cce11-ComercioExteriorEmisor"/>
    </xsl:for-each>
    <xsl:for-each select="./cce11:Propietario">
      <xsl:call-template name="cce11-ComercioExteriorPropietario"/>
    </xsl:for-each>
    <xsl:for-each select="./cce11:Receptor">
      <xsl:call-template name="cce11-ComercioExteriorReceptor"/>
    </xsl:for-each>
    <xsl:for-each select="./cce11:Destinatario">
      <xsl:call-template name="cce11-ComercioExteriorDestinatario"/>
    </xsl:for-each>
    <xsl:for-each select="./cce11:Mercancias/cce11:Mercancia">
      <xsl:call-template name="cce11-ComercioExteriorMercancia"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cce11-ComercioExteriorEmisor">
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Curp"/></xsl:call-template>
    <xsl:for-each select="./cce11:Domicilio">
      <xsl:call-template name="cce11-ComercioExteriorDomicilio"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cce11-ComercioExteriorDomicilio">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Calle"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumeroExterior"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumeroInterior"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Colonia"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Localidad"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Referencia"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Municipio"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Estado"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Pais"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@CodigoPostal"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cce11-ComercioExteriorPropietario">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumRegIdTrib"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ResidenciaFiscal"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cce11-ComercioExteriorReceptor">
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumRegIdTrib"/></xsl:call-template>
    <xsl:for-each select="./cce11:Domicilio">
      <xsl:call-template name="cce11-ComercioExteriorDomicilio"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cce11-ComercioExteriorDestinatario">
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumRegIdTrib"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Nombre"/></xsl:call-template>
    <xsl:for-each select="./cce11:Domicilio">
      <xsl:call-template name="cce11-ComercioExteriorDomicilio"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cce11-ComercioExteriorMercancia">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NoIdentificacion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@FraccionArancelaria"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CantidadAduana"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@UnidadAduana"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ValorUnitarioAduana"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ValorDolares"/></xsl:call-template>
    <xsl:for-each select="./cce11:DescripcionesEspecificas">
      <xsl:call-template name="cce11-ComercioExteriorMercanciaDescripcionesEspecificas"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cce11-ComercioExteriorMercanciaDescripcionesEspecificas">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Marca"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Modelo"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@SubModelo"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumeroSerie"/></xsl:call-template>
  </xsl:template>

  <!-- Complemento Carta Porte 2.0 -->
  <xsl:template match="cartaporte20:CartaPorte">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Version"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TranspInternac"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@EntradaSalidaMerc"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@PaisOrigenDestino"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ViaEntradaSalida"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TotalDistRec"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:Ubicaciones/cartaporte20:Ubicacion">
      <xsl:call-template name="cartaporte20-CartaPorteUbicacion"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:Mercancias">
      <xsl:call-template name="cartaporte20-CartaPorteMercancias"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:FiguraTransporte/cartaporte20:TiposFigura">
      <xsl:call-template name="cartaporte20-CartaPorteTiposFigura"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteUbicacion">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoUbicacion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@IDUbicacion"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@RFCRemitenteDestinatario"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NombreRemitenteDestinatario"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumRegIdTrib"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ResidenciaFiscal"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumEstacion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NombreEstacion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NavegacionTrafico"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@FechaHoraSalidaLlegada"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@TipoEstacion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@DistanciaRecorrida"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:Domicilio">
      <xsl:call-template name="cartaporte20-CartaPorteDomicilio"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteDomicilio">
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Calle"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumeroExterior"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumeroInterior"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Colonia"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Localidad"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Referencia"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Municipio"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Estado"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Pais"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@CodigoPostal"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercancias">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PesoBrutoTotal"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@UnidadPeso"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@PesoNetoTotal"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumTotalMercancias"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CargoPorTasacion"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:Mercancia">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasMercancia"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:Autotransporte">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasAutotransporte"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:TransporteMaritimo">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasTransporteMaritimo"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:TransporteAereo">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasTransporteAereo"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:TransporteFerroviario">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasTransporteFerroviario"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasMercancia">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@BienesTransp"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ClaveSTCC"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Descripcion"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Cantidad"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ClaveUnidad"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Unidad"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Dimensiones"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@MaterialPeligroso"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CveMaterialPeligroso"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Embalaje"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@DescripEmbalaje"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PesoEnKg"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ValorMercancia"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Moneda"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@FraccionArancelaria"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@UUIDComercioExt"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:Pedimentos">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasMercanciaPedimentos"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:GuiasIdentificacion">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasMercanciaGuiasIdentificacion"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:CantidadTransporta">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasMercanciaCantidadTransporta"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:DetalleMercancia">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasMercanciaDetalleMercancia"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasMercanciaPedimentos">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Pedimento"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasMercanciaGuiasIdentificacion">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumeroGuiaIdentificacion"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@DescripGuiaIdentificacion"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PesoGuiaIdentificacion"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasMercanciaCantidadTransporta">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Cantidad"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@IDOrigen"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@IDDestino"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@CvesTransporte"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasMercanciaDetalleMercancia">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@UnidadPesoMerc"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PesoBruto"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PesoNeto"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PesoTara"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumPiezas"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasAutotransporte">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PermSCT"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumPermisoSCT"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:IdentificacionVehicular">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasAutotransporteIdentificacionVehicular"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:Seguros">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasAutotransporteSeguros"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:Remolques/cartaporte20:Remolque">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasAutotransporteRemolque"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasAutotransporteIdentificacionVehicular">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ConfigVehicular"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PlacaVM"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@AnioModeloVM"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasAutotransporteSeguros">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@AseguraRespCivil"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PolizaRespCivil"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@AseguraMedAmbiente"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@PolizaMedAmbiente"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@AseguraCarga"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@PolizaCarga"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@PrimaSeguro"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasAutotransporteRemolque">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@SubTipoRem"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Placa"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasTransporteMaritimo">
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@PermSCT"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumPermisoSCT"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NombreAseg"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumPolizaSeguro"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoEmbarcacion"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@Matricula"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumeroOMI"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@AnioEmbarcacion"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NombreEmbarc"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NacionalidadEmbarc"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@UnidadesDeArqBruto"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoCarga"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumCertITC"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Eslora"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Manga"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@Calado"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@LineaNaviera"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NombreAgenteNaviero"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumAutorizacionNaviero"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumViaje"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumConocEmbarc"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:Contenedor">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasTransporteMaritimoContenedor"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasTransporteMaritimoContenedor">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@MatriculaContenedor"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoContenedor"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumPrecinto"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasTransporteAereo">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PermSCT"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumPermisoSCT"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@MatriculaAeronave"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NombreAseg"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumPolizaSeguro"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@NumeroGuia"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@LugarContrato"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@CodigoTransportista"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@RFCEmbarcador"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumRegIdTribEmbarc"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ResidenciaFiscalEmbarc"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NombreEmbarcador"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasTransporteFerroviario">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoDeServicio"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoDeTrafico"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NombreAseg"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumPolizaSeguro"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:DerechosDePaso">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasTransporteFerroviarioDerechosDePaso"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:Carro">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasTransporteFerroviarioCarro"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasTransporteFerroviarioDerechosDePaso">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoDerechoDePaso"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@KilometrajePagado"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasTransporteFerroviarioCarro">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoCarro"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@MatriculaCarro"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@GuiaCarro"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ToneladasNetasCarro"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:Contenedor">
      <xsl:call-template name="cartaporte20-CartaPorteMercanciasTransporteFerroviarioCarroContenedor"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteMercanciasTransporteFerroviarioCarroContenedor">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoContenedor"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PesoContenedorVacio"/></xsl:call-template>
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@PesoNetoMercancia"/></xsl:call-template>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteTiposFigura">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@TipoFigura"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@RFCFigura"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumLicencia"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NombreFigura"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@NumRegIdTribFigura"/></xsl:call-template>
    <xsl:call-template name="Opcional"><xsl:with-param name="valor" select="./@ResidenciaFiscalFigura"/></xsl:call-template>
    <xsl:for-each select="./cartaporte20:PartesTransporte">
      <xsl:call-template name="cartaporte20-CartaPorteTiposFiguraPartesTransporte"/>
    </xsl:for-each>
    <xsl:for-each select="./cartaporte20:Domicilio">
      <xsl:call-template name="cartaporte20-CartaPorteDomicilio"/>
    </xsl:for-each>
  </xsl:template>
  <xsl:template name="cartaporte20-CartaPorteTiposFiguraPartesTransporte">
    <xsl:call-template name="Requerido"><xsl:with-param name="valor" select="./@ParteTransporte"/></xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
