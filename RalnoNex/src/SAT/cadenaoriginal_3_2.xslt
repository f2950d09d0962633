<?xml version="1.0" encoding="UTF-8"?>
<!-- Marca de la carpeta SAT que revisa VerificarCarpetaSEFELSAT. El sistema no genera CFDI 3.2, así que la hoja no tiene plantillas. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"/>
