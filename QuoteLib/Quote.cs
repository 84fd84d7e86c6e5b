/*
 * Holds one quote's text, author and set as mutable strings and converts them to and from XML.
 * LoadXml reads child nodes in the same Set, Text, Author order that SaveXml writes, so a saved
 * quote reads back unchanged.
 */
using System;
using System.Xml;

namespace QuoteLib
{
	/// <summary>
	/// Quote object holding the quote text, its author and its set.
	/// </summary>
	public class Quote
	{
		private String quote;
		private String author;
		private String set;
		
		public Quote(String quoteText, String authorText, String setText)
		{
			quote = quoteText;
			author = authorText;
			set = setText;
		}
		
		/// <summary>
		/// Fields are picked by child position, not element name, so the node needs at least three
		/// children in that order.
		/// </summary>
		public static Quote LoadXml(XmlNode textIn)
		{
			XmlNodeList itemList;
			
			itemList = textIn.ChildNodes;
			
			String set = itemList.Item(0).InnerText;
			String quote = itemList.Item(1).InnerText;
			String author = itemList.Item(2).InnerText;
			
			return new Quote(quote,author,set);
		}
		
		/// <summary>
		/// Writes only the three child elements; the caller must open and close the enclosing
		/// element around them.
		/// </summary>
		public void SaveXml(XmlTextWriter writer)
		{
			try
			{
				writer.WriteElementString("Set",set);
				writer.WriteElementString("Text",quote);
				writer.WriteElementString("Author",author);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		
		public String GetQuote()
		{
			return quote;
		}
		
		public void SetQuote(String inText)
		{
			quote = inText;
		}
		
		public String GetAuthor()
		{
			return author;
		}
		
		public void SetAuthor(String inText)
		{
			author = inText;
		}
		
		public String GetSet()
		{
			return set;
		}
		
		public void SetSet(String inText)
		{
			set = inText;
		}
	}
}
