<?xml version="1.0" encoding="utf-8"?>
<!-- The card's views: the element whose id is given, or with an empty id the whole card.
     Labels come from /card/texts (Texts.GetXmlByLang). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="no"/>
	<xsl:param name="lang" select="'en'"/>
	<xsl:param name="id" select="''"/>
	<xsl:param name="export" select="''"/>
	<xsl:variable name="t" select="/card/texts"/>

	<xsl:template match="/">
		<html lang="{$lang}">
			<head>
				<title><xsl:value-of select="$t/cardInfo"/></title>
				<style>body { font-family: Tahoma, sans-serif; font-size: 10pt; } th { text-align: left; vertical-align: top; padding-right: 1em; } td { word-break: break-all; }</style>
			</head>
			<body>
				<xsl:choose>
					<xsl:when test="$id = ''">
						<xsl:if test="$export != ''">
							<p>
								<a href="#" onclick="window.external.ExportXml(); return false;"><xsl:value-of select="$t/exportXml"/></a>
								<xsl:value-of select="' | '"/>
								<a href="#" onclick="window.external.ExportHtml(); return false;"><xsl:value-of select="$t/exportHtml"/></a>
							</p>
						</xsl:if>
						<xsl:apply-templates select="card/*[@id]"/>
					</xsl:when>
					<xsl:otherwise>
						<xsl:apply-templates select="//*[@id = $id]"/>
					</xsl:otherwise>
				</xsl:choose>
			</body>
		</html>
	</xsl:template>

	<xsl:template match="info">
		<h2><xsl:value-of select="$t/cardInfo"/></h2>
		<table>
			<tr><th><xsl:value-of select="$t/cardNumber"/></th><td><xsl:value-of select="number"/></td></tr>
			<xsl:apply-templates select="pin|puk|storePin"/>
		</table>
	</xsl:template>

	<xsl:template match="pin|puk|storePin">
		<tr>
			<th><xsl:value-of select="$t/*[name() = name(current())]"/></th>
			<td>
				<xsl:choose>
					<xsl:when test="init = '0'"><xsl:value-of select="$t/notInitialised"/></xsl:when>
					<xsl:when test="attempt = '0'"><xsl:value-of select="$t/initialised"/>, <xsl:value-of select="$t/blocked"/></xsl:when>
					<xsl:otherwise><xsl:value-of select="$t/initialised"/>, <xsl:value-of select="concat(attempt, ' ', $t/attempts)"/></xsl:otherwise>
				</xsl:choose>
			</td>
		</tr>
	</xsl:template>

	<xsl:template match="myCertificates|otherCertificates|caCertificates|publicFiles|protectedFiles">
		<h2><xsl:value-of select="$t/*[name() = name(current())]"/></h2>
		<xsl:apply-templates select="*[@id and not(self::containers)]|containers/container"/>
	</xsl:template>

	<xsl:template match="container">
		<h3><xsl:value-of select="$t/container"/>: <xsl:value-of select="label"/></h3>
		<table>
			<tr><th><xsl:value-of select="$t/winlogon"/></th><td><xsl:apply-templates select="winlogon" mode="yesNo"/></td></tr>
		</table>
		<xsl:apply-templates select="*[@id]"/>
	</xsl:template>

	<xsl:template match="myCertificate|otherCertificate|caCertificate">
		<h4><xsl:value-of select="$t/certificate"/>: <xsl:value-of select="label"/></h4>
		<table>
			<xsl:apply-templates select="dataCertificate/*"/>
			<tr><th><xsl:value-of select="$t/validTo"/></th><td><xsl:value-of select="metaCertificate/validTo"/></td></tr>
		</table>
	</xsl:template>

	<xsl:template match="keyPair">
		<h4><xsl:value-of select="$t/keyPair"/>: <xsl:value-of select="label"/></h4>
		<table><xsl:apply-templates select="dataKeyPair/*"/></table>
	</xsl:template>

	<xsl:template match="request|publicFile|protectedFile">
		<h4><xsl:value-of select="$t/request[current()/self::request]|$t/file[not(current()/self::request)]"/>: <xsl:value-of select="label"/></h4>
		<xsl:choose>
			<xsl:when test="dataFile/binary = '1'"><p><xsl:value-of select="$t/binary"/></p></xsl:when>
			<xsl:when test="dataFile"><p style="font-family: monospace"><xsl:value-of select="dataFile/line" disable-output-escaping="yes"/></p></xsl:when>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="dataCertificate/*|dataKeyPair/*">
		<tr><th><xsl:value-of select="$t/*[name() = name(current())]"/></th><td><xsl:value-of select="."/></td></tr>
	</xsl:template>

	<xsl:template match="dataCertificate/qc">
		<tr><th><xsl:value-of select="$t/qc"/></th><td><xsl:apply-templates select="." mode="yesNo"/></td></tr>
	</xsl:template>

	<xsl:template match="*" mode="yesNo">
		<xsl:choose>
			<xsl:when test=". = '1'"><xsl:value-of select="$t/yes"/></xsl:when>
			<xsl:otherwise><xsl:value-of select="$t/no"/></xsl:otherwise>
		</xsl:choose>
	</xsl:template>
</xsl:stylesheet>
