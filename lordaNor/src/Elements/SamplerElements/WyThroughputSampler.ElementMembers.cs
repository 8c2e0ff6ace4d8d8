#region Using

using System.Xml;

#endregion

namespace lordaNor.Elements.SamplerElements
{
	/// <summary>
	/// Element members of the throughput sampler, which passes on every value of its input elements
	/// (used to show stored values).
	/// </summary>
	internal partial class WyThroughputSampler
	{
		private const string XmlNodeThroughputSampler = "throughputSampler";

		private WyThroughputSampler( WyThroughputSampler original )
			: base( original )
		{
		}

		public override object Clone()
		{
			return new WyThroughputSampler( this );
		}

		public override void SaveToXml( XmlTextWriter xmlTextWriter )
		{
			xmlTextWriter.WriteStartElement( XmlNodeThroughputSampler );
			SaveXmlAttributes( xmlTextWriter );
			SaveXmlElements( xmlTextWriter );
			xmlTextWriter.WriteEndElement();
		}

		public override string Topic
		{
			get { return "Sampler.htm"; }
		}
	}
}
