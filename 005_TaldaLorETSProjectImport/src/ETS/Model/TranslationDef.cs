/*
 * Models XML translation data. A TranslationUnit with a RefId holds TranslationElements, each with
 * its own RefId and a list of Translation entries that pair an AttributeName with translated Text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
	
	public class Translation
	{
		/// <summary>
		/// Names the attribute that Text translates, for example the ATTRIBUTE_NAME or
		/// ATTRIBUTE_FUNCTION_TEXT values below.
		/// </summary>
		[XmlAttribute]
		public string AttributeName
		{
			get;
			set;
		}

		[XmlAttribute]
		public string Text
		{
			get;
			set;
		}
	}
	
	public class TranslationElement
	{
		/// <summary>
		/// AttributeName of the translation of a communication object's text and function text.
		/// </summary>
		public const string ATTRIBUTE_NAME = "Text";
		public const string ATTRIBUTE_FUNCTION_TEXT = "FunctionText";

		private List<Translation> intTranslationList;

		public TranslationElement()
		{
			TranslationList = new List<Translation>();
		}

		[XmlAttribute]
		public string RefId
		{
			get;
			set;
		}

		/// <summary>
		/// Translations are repeated Translation elements directly inside the TranslationElement,
		/// with no wrapper element.
		/// </summary>
		[XmlElement("Translation", IsNullable = false)]
		public List<Translation> TranslationList
		{
			get { return intTranslationList; }
			set { intTranslationList = value; }
		}
	}
	
	
	public class TranslationUnit
	{
		private List<TranslationElement> intTranslationElementList;

		public TranslationUnit()
		{
			TranslationElementList = new List<TranslationElement>();
		}

		[XmlAttribute]
		public string RefId
		{
			get;
			set;
		}

		/// <summary>
		/// Like the list above, these are repeated TranslationElement children with no wrapper.
		/// </summary>
		[XmlElement("TranslationElement", IsNullable = false)]
		public List<TranslationElement> TranslationElementList
		{
			get { return intTranslationElementList; }
			set { intTranslationElementList = value; }
		}
	}
	
}
