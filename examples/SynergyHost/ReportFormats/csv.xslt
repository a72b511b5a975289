<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/">Id,Name,E-mail
<xsl:for-each select="//User"><xsl:value-of select="@id"/>,<xsl:value-of select="@name"/>,<xsl:value-of select="@email"/><xsl:text>&#10;</xsl:text></xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
