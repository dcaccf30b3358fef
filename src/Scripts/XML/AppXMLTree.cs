/*
 * Empty common base for the XML data classes, deriving from aeBase.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AppBaseXML : aeBase 
{
}
