<?xml version="1.0" encoding="utf-8"?>
<!-- The reader list: each reader's name and status, and the link that takes it (ReadersForm.TakeReader). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="no"/>
	<xsl:param name="lang" select="'en'"/>

	<xsl:template match="/">
		<html lang="{$lang}">
			<head>
				<style>body { font-family: Tahoma, sans-serif; font-size: 10pt; } th { text-align: left; padding-right: 1em; }</style>
			</head>
			<body>
				<table>
					<tr><th>Reader</th><th>Status</th><th></th></tr>
					<xsl:for-each select="readers/reader">
						<tr>
							<td><xsl:value-of select="label"/></td>
							<td><xsl:value-of select="status"/></td>
							<td><a href="#" onclick="window.external.TakeReader(this.parentNode.parentNode.cells[0].innerText); return false;">Select</a></td>
						</tr>
					</xsl:for-each>
				</table>
			</body>
		</html>
	</xsl:template>
</xsl:stylesheet>
