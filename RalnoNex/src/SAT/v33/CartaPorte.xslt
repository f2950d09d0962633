<?xml version="1.0" encoding="UTF-8"?>
<!-- Carta Porte 1.0. El sistema no genera este complemento: la hoja no tiene plantillas y sólo está para que VerificarCarpetaSEFELSAT la copie. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"/>
