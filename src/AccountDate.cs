/*
 * Appends a statement record per call, using the list's current count as its id (so the first
 * record gets 0) and today's date as "yyyy-MM-dd" text, then marks the data dirty.
 */
using System.Collections.Generic;
using Qarth;
using System;

namespace SydaTia.Game
{
	public class AccountDate : DataDirtyHandler
	{
        public List<StatementInfo> m_Statement = new List<StatementInfo>();

        public void AddStatement(FromType type, float cash, int token)
        {
            StatementInfo tmp = new StatementInfo();
            tmp.id = m_Statement.Count;
            tmp.time = DateTime.Now.ToString("yyyy-MM-dd");
            tmp.type = type;
            tmp.cash = cash;
            tmp.token = token;
            m_Statement.Add(tmp);
            SetDataDirty();
        }
	}
}
