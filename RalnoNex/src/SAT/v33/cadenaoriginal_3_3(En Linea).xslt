<?xml version="1.0" encoding="UTF-8"?>
<!-- Cadena original del CFDI 3.3 tomada en línea de la hoja publicada por el SAT; GenerarCadenaOriginalCadenaXML
     la usa cuando falla cadenaoriginal_3_3.xslt. Requiere acceso a internet. -->
<xsl:stylesheet version="2.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="http://www.sat.gob.mx/sitio_internet/cfd/3/cadenaoriginal_3_3/cadenaoriginal_3_3.xslt"/>
</xsl:stylesheet>
