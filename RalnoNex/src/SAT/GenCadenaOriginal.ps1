# Cadena original para el modo XSLT local (ComprobanteManager.GenerarCadenaOriginalCadenaXMLLocal).
# Argumentos: ruta del XML del comprobante y ruta de la hoja XSLT. Escribe la cadena como última línea.
param([string]$rutaXml, [string]$rutaXslt)
$ErrorActionPreference = 'Stop'
$xslt = New-Object System.Xml.Xsl.XslCompiledTransform
$xslt.Load($rutaXslt, (New-Object System.Xml.Xsl.XsltSettings($true, $false)), (New-Object System.Xml.XmlUrlResolver))
$salida = New-Object System.IO.StringWriter
$xslt.Transform((New-Object System.Xml.XPath.XPathDocument($rutaXml)), $null, $salida)
[Console]::OutputEncoding = [System.Text.Encoding]::UTF8
Write-Output $salida.ToString().Trim()
