using System;
using System.IO;
using System.Xml;
using System.Text;

namespace QuoteLib
{
	/// <summary>
	/// Class containing all quotes
	/// </summary>
	public class QuoteDB
	{
		private int currentIndex;
		private int quotesAlreadySeenIndex;
		private Quote[] quotes;
		private int[] quotesAlreadySeen;
		
		/// <summary>
		/// Constructor for QuoteDB; determines the size of db
		/// </summary>
		/// <param name="sizeOfDB">amount of memory to reserve.
		/// This is not the amount of quotes the DB will hold.
		/// </param>
		public QuoteDB(uint sizeOfDB)
		{
			quotes = new Quote[sizeOfDB];
			quotesAlreadySeen = new int[sizeOfDB];
			for(int i = 0; i < quotesAlreadySeen.Length; i++)
			{
				quotesAlreadySeen[i] = -1;
			}
		}
		
		
		/// <summary>
		/// Loads an xml file into the quote database
		/// </summary>
		/// <returns>
		/// A QuoteDB object with quotes from the file
		/// </returns>
		public static QuoteDB LoadXml(String filename)
		{
			XmlDocument quoteDBDoc = null;
			QuoteDB quoteDB = null;
			
			try
			{
				quoteDBDoc = new XmlDocument();
				quoteDBDoc.XmlResolver = null;
				quoteDBDoc.Load(filename);
				XmlElement root,arrayElement;
				XmlNode quoteElement;
				uint arraySize;
					
				root = quoteDBDoc.DocumentElement;
				
				arrayElement = root["ArraySize"];
					
				// ArraySize must be the exact number of Quote elements; a larger value makes
				// NextSibling run out and fail with a null reference.
				arraySize = uint.Parse(arrayElement.FirstChild.Value);
				// Reserves 100 free slots beyond the stored count so AddQuote has room. With
				// ArraySize 20 the arrays hold 120 entries.
				quoteDB = new QuoteDB(arraySize+100);
				quoteDB.quotesAlreadySeen = new int[arraySize+100];
				quoteDB.quotesAlreadySeenIndex = 0;
				
				for(int i = 0; i < quoteDB.quotesAlreadySeen.Length; i++)
				{
					quoteDB.quotesAlreadySeen[i] = -1;
				}
					
				// Quotes are read as consecutive siblings starting at the first Quote, so
				// ArraySize must come before them and nothing else may sit between them.
				quoteElement = root["Quote"];
				
				for(int i = 0; i < arraySize; i++)
				{
					quoteDB.quotes[i] = Quote.LoadXml(quoteElement);
					quoteElement = quoteElement.NextSibling;	
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return quoteDB;
		}
		
		/// <summary>
		/// Save the current quote database to XML format
		/// </summary>
		/// <param name="filename">Filename to write to</param>
		public void SaveXml(String filename)
		{
			XmlTextWriter xmlWriter = null;
			
			try
			{
				xmlWriter = new XmlTextWriter(filename,Encoding.UTF8);
				xmlWriter.Formatting = Formatting.Indented;
				
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("QuoteDB");
				
				// The count written here is what LoadXml later trusts as the number of Quote
				// elements, so empty slots must be skipped in both loops alike.
				int size = 0;
				foreach(Quote q in quotes)
				{
					if(q != null)
						size++;
				}
				
				xmlWriter.WriteElementString("ArraySize",size.ToString());
				
				foreach(Quote q in quotes)
				{
					if(q != null)
					{
						xmlWriter.WriteStartElement("Quote");
						q.SaveXml(xmlWriter);
						xmlWriter.WriteEndElement();
					}
				}
				
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Close();
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if(xmlWriter != null)
					xmlWriter.Close();
			}
		}
		
		/// <summary>
		/// Randomly selects a quote. The selected quote depends on the current
		/// time
		/// </summary>
		/// <returns>The quote that was selected</returns>
		public Quote RandomSelect()
		{
			// The seed is derived from the clock, so two calls within the same millisecond can
			// produce the same sequence.
			Random rn = new Random(DateTime.Now.Second * 
				DateTime.Now.Millisecond * (int)DateTime.Now.Ticks);
			
			bool seen = false;
			int randomIndex = -1;
			int numQuotes;
			
			numQuotes = this.GetNoOfQuotes();
			if(numQuotes == 0)
				return null;
			
			// With a single quote the loop below could never find an index different from the
			// current one, so it returns that quote directly and empties the seen list.
			if(numQuotes == 1)
			{
				quotesAlreadySeenIndex = 0;
				for(int i = 0; i < quotes.Length; i++)
				{
					if(quotes[i] != null)
					{
						currentIndex = i;
						return quotes[i];
					}
				}
				return null;
			}
			
			//Keep selecting until the quote differs from the current one
			while(randomIndex == currentIndex || randomIndex == -1)
			{
				do
				{
					seen = false;
					do
					{
						randomIndex = rn.Next(0,quotes.Length);
					} while(quotes[randomIndex] == null);
					
					//Check to see if we've already seen the quote
					for(int j = 0; j < quotesAlreadySeenIndex; j++)
					{
						if(randomIndex == quotesAlreadySeen[j])
						{
							seen = true;
							break;
						}
					}
				} while(seen);
			}
				
			// The seen list fills up to the number of quotes and is then cleared, so every quote
			// is shown once before any repeats. The cleared list still lets the last shown quote
			// follow itself only if it was not current, which the outer loop prevents.
			quotesAlreadySeen[quotesAlreadySeenIndex] = randomIndex;
			quotesAlreadySeenIndex++;
			
			if(quotesAlreadySeenIndex >= this.GetNoOfQuotes())
			{
				quotesAlreadySeenIndex = 0;
				for(int j = 0; j < quotesAlreadySeen.Length; j++)
				{
					quotesAlreadySeen[j] = -1;
				}
			}
				
			currentIndex = randomIndex;
			return quotes[randomIndex];
		}
		
		/// <summary>
		/// Deletes the currently selected quote
		/// </summary>
		public void DeleteQuote()
		{
			// Leaves a null hole in the array; every other method skips null slots, so the hole is
			// reused by AddQuote.
			quotes[currentIndex] = null;
		}
		
		/// <summary>
		/// Gets the total number of quotes
		/// </summary>
		/// <returns>The total number of quotes in the DB</returns>
		public int GetNoOfQuotes()
		{
			int noOfQuotes = 0;
			for(int i = 0; i < quotes.Length; i++)
			{
				if(quotes[i] != null)
					noOfQuotes++;
			}
			return noOfQuotes;
		}
		
		/// <summary>
		/// Gets the total number of sets
		/// </summary>
		/// <returns>The total number of sets</returns>
		public int GetNoOfSets()
		{
			int noOfSets = 0;
			bool exists = false;
			
			// The array needs at most one entry per quote, since each quote adds no more than one
			// new set.
			String[] sets = new String[GetNoOfQuotes()];
			
			for(int i = 0; i < quotes.Length; i++)
			{
				if(quotes[i] != null)
				{
					exists = false;
					foreach(String set_ in sets)
					{
						// String equality compares values here, and unused null slots never equal
						// a non-null set.
						if(quotes[i].GetSet() == set_)
							exists = true;
					}
					
					if(exists == false)
					{
						sets[noOfSets] = quotes[i].GetSet();
						noOfSets++;
					}	
				}
			}
			
			return noOfSets;
		}
		
		/// <summary>
		/// Gets the total amount of authors
		/// </summary>
		/// <returns>The number of authors</returns>
		public int GetNoOfAuthors()
		{
			int noOfAuthors = 0;
			bool exists = false;
			
			String[] authors = new String[GetNoOfQuotes()];
			
			for(int i = 0; i < quotes.Length; i++)
			{
				if(quotes[i] != null)
				{
					exists = false;
					foreach(String author_ in authors)
					{
						if(quotes[i].GetAuthor() == author_)
							exists = true;
					}
					
					if(exists == false)
					{
						authors[noOfAuthors] = quotes[i].GetAuthor();
						noOfAuthors++;
					}	
				}
			}
			
			return noOfAuthors;
		}
		
		/// <summary>
		/// Adds a new quote to the DB
		/// </summary>
		/// <param name="set">Set that the quote belongs to</param>
		/// <param name="author">Author of the quote</param>
		/// <param name="quote">The actual quote to store</param>
		/// <returns>The new quote object</returns>
		public Quote AddQuote(String set, String author, String quote)
		{
			try
			{
				// If every slot is filled, index stays -1 and the assignment below throws.
				int index = -1;
				for(int i = 0; i < quotes.Length; i++)
				{
					if(quotes[i] == null)
					{
						index = i;
						break;
					}
				}

				quotes[index] = new Quote(quote,author,set);
				return quotes[index];
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		
		/// <summary>
		/// Modifies an existing quote
		/// </summary>
		/// <param name="set">Set that the quote belongs to</param>
		/// <param name="author">Author of the quote</param>
		/// <param name="quote">The actual quote to store</param>
		/// <returns>The modified quote object</returns>
		public Quote ModifyQuote(String set, String author, String quote)
		{
			try
			{
				// Acts on whichever quote RandomSelect last returned; the current index starts at
				// 0 before any selection.
				quotes[currentIndex].SetAuthor(author);
				quotes[currentIndex].SetQuote(quote);
				quotes[currentIndex].SetSet(set);
				
				return quotes[currentIndex];
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		
		/// <summary>
		/// Get the index to the current quote
		/// </summary>
		/// <returns>The index to the current quote</returns>
		public int GetCurrentIndex()
		{
			return currentIndex;
		}
		
		/// <summary>
		/// Merges a file with the current quote database
		/// </summary>
		/// <param name="filename">
		/// File to merge
		/// </param>
		/// <returns>
		/// A quote database containing the merged information
		/// </returns>
		public QuoteDB MergeFile(String filename)
		{
			XmlDocument mergingDoc = null;
			QuoteDB newDB = null;
			
			try
			{
				mergingDoc = new XmlDocument();
				mergingDoc.XmlResolver = null;
				mergingDoc.Load(filename);
				XmlElement root,arrayElement;
				XmlNode quoteElement;
				uint arraySize;
					
				root = mergingDoc.DocumentElement;
				
				arrayElement = root["ArraySize"];
					
				arraySize = uint.Parse(arrayElement.FirstChild.Value);
				// Sized for the file's quotes, the whole current array and 100 spare slots. With
				// 10 in the file and an array of 120, this gives 230.
				uint totalSize = arraySize + (uint)quotes.Length + 100;
				newDB = new QuoteDB(totalSize);
				newDB.quotesAlreadySeen = new int[totalSize];
				newDB.quotesAlreadySeenIndex = 0;
				
				for(int i = 0; i < newDB.quotesAlreadySeen.Length; i++)
				{
					newDB.quotesAlreadySeen[i] = -1;
				}
					
				quoteElement = root["Quote"];
				
				//Get all from the file
				for(int i = 0; i < arraySize; i++)
				{
					newDB.quotes[i] = Quote.LoadXml(quoteElement);
					quoteElement = quoteElement.NextSibling;	
				}
				
				//Get all from the current quote database
				int i2 = 0;
				for(int i = 0; i < quotes.Length; i++)
				{
					if(quotes[i] != null)
					{
						// The new database shares the same Quote objects, so edits made through
						// either one are seen by both.
						newDB.quotes[arraySize+i2] = quotes[i];
						i2++;
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return newDB;
		}
	}
}
