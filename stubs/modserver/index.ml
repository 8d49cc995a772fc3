<?xml version="1.0" standalone="yes"?>
<index>
  <xs:schema id="index" xmlns="" xmlns:xs="http://www.w3.org/2001/XMLSchema" xmlns:msdata="urn:schemas-microsoft-com:xml-msdata">
    <xs:element name="index" msdata:IsDataSet="true" msdata:UseCurrentLocale="true">
      <xs:complexType>
        <xs:choice minOccurs="0" maxOccurs="unbounded">
          <xs:element name="mod">
            <xs:complexType>
              <xs:sequence>
                <xs:element name="file" type="xs:string" minOccurs="0" />
                <xs:element name="name" type="xs:string" minOccurs="0" />
                <xs:element name="size" type="xs:long" minOccurs="0" />
                <xs:element name="link" type="xs:string" minOccurs="0" />
              </xs:sequence>
            </xs:complexType>
          </xs:element>
        </xs:choice>
      </xs:complexType>
    </xs:element>
  </xs:schema>
  <mod>
    <file>alpha.zip</file>
    <name>Alpha Strike</name>
    <size>8928</size>
    <link>http://www.example.com/alpha-strike</link>
  </mod>
  <mod>
    <file>desert.zip</file>
    <name>Desert Storm</name>
    <size>8928</size>
    <link>http://www.example.com/desert-storm</link>
  </mod>
</index>