<?xml version="1.0"?>
<!-- Stand-in for the Windows Phone markup compiler: writes a page's x:Class partial class, a field for each
     x:Name and InitializeComponent, which loads the embedded XAML and then sets each field from FindName. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text"/>
  <xsl:param name="Uri"/>
  <xsl:template match="/*">
namespace <xsl:value-of select="substring-before(@x:Class, '.')"/>
{
    partial class <xsl:value-of select="substring-after(@x:Class, '.')"/>
    {
<xsl:for-each select="//*[@x:Name]">        internal System.Windows.Controls.<xsl:value-of select="concat(local-name(), ' ', @x:Name)"/>;
</xsl:for-each>
        public void InitializeComponent()
        {
            System.Windows.Application.LoadComponent(this, new System.Uri("<xsl:value-of select="$Uri"/>", System.UriKind.Relative));
<xsl:for-each select="//*[@x:Name]">
          <xsl:value-of select="concat('            ', @x:Name, ' = (System.Windows.Controls.', local-name(), ')FindName(&quot;', @x:Name, '&quot;);&#10;')"/>
        </xsl:for-each>
        }
    }
}
</xsl:template>
</xsl:stylesheet>
