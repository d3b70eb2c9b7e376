<?xml version="1.0" encoding="utf-8"?>
<!-- Module XML to an HTML fragment, in its plainest form: one div per module, the title as h1, the
     ishfields left out, images from the illustration folder, every other element kept by name. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:param name="LanguageParam" select="'EN'" />
  <xsl:template match="/*">
    <div class="module" lang="{$LanguageParam}"><xsl:apply-templates /></div>
  </xsl:template>
  <xsl:template match="ishfields" />
  <xsl:template match="title"><h1><xsl:apply-templates /></h1></xsl:template>
  <xsl:template match="image"><img src="[--config_data=#illustration_url#--]/{@href}" alt="{@href}" /></xsl:template>
  <xsl:template match="*"><xsl:element name="{local-name()}"><xsl:apply-templates /></xsl:element></xsl:template>
</xsl:stylesheet>
