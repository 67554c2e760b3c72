/*
 * Typed list of Logger objects over CollectionBase, used as the logger cache. Contains and Remove
 * go through Logger.Equals, so they match loggers by type, name and identity rather than by
 * reference.
 */
using System;
using System.Collections;

namespace Logging
{
	//Collection of loggers--used for maintaining logger cache
	public class LogCollection : CollectionBase
	{
		public LogCollection()
		{
		}
        public Logger this[int index]
        {
			get
			{
				return (Logger)List[index];
			}
            set
            {
                List[index] = value;
            }
        }
        public int Add(Logger Log)
		{
            return List.Add(Log);
		}
        public void Insert(int index, Logger Log)
		{
            List.Insert(index, Log);
		}
        public void Remove(Logger Log)
		{
			List.Remove(Log);
		}
        public bool Contains(Logger Log)
		{
			return List.Contains(Log);
		}
	}
}
