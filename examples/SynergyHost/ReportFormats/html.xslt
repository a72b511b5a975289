<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>
  <xsl:template match="/">
    <html><body>
      <h1>Users</h1>
      <table border="1">
        <tr><th>Id</th><th>Name</th><th>E-mail</th></tr>
        <xsl:for-each select="//User">
          <tr><td><xsl:value-of select="@id"/></td><td><xsl:value-of select="@name"/></td><td><xsl:value-of select="@email"/></td></tr>
        </xsl:for-each>
      </table>
      <p>Users: <xsl:value-of select="count(//User)"/></p>
    </body></html>
  </xsl:template>
</xsl:stylesheet>
