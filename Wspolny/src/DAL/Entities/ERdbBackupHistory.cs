/*
 * Holds an ID and one DateTime as plain non-virtual auto-properties.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class ERdbBackupHistory
    {
        public int ID { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
