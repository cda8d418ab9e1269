/*
 * Removes duplicate subscriber rows that share an e-mail, deletes bindings whose subscriber no
 * longer exists, then adds a unique index on the e-mail column. All three statements reuse one
 * command and run in this order, because the index can only be built once the duplicates are gone.
 * Each step swallows its own errors, so a later step still runs.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;

namespace TalsaNix
{
    public class C_Upgrade
    {
        public static bool RepairSubscriberUniqueEmail(DbConnection dbConnection) {
            bool r = false;
            try {
                // Opens the connection only when it isn't already open, and the method leaves it
                // open afterwards.
                if (dbConnection.State != ConnectionState.Open) {
                    dbConnection.Open();
                }
                // Keeps the rows whose date equals the newest date of their own duplicated e-mail
                // group, so tied newest dates leave several rows.
                string mySQL = "Delete From Table_Subscriber Where subs_email in\r\n(\r\n  select subs_email from Table_Subscriber\r\n  \r\n  group by subs_email\r\n  having count(*) > 1\r\n)\r\nAND Subs_DateAdded NOT IN\r\n(\r\n   select Max(T2.Subs_DateAdded) from Table_Subscriber T2\r\n  \r\n  where T2.subs_email = Table_Subscriber.subs_email\r\n)\r\n";
                using (DbCommand myCommand = C_DataModul.CreateDbCommand(mySQL, dbConnection)) {
                    try { myCommand.ExecuteNonQuery(); } catch (Exception) {
                    }
                    try {
                        // Runs after the duplicate delete, so bindings to the rows it just removed
                        // are cleared too.
                        mySQL = "Delete from Table_SubscriberBind where \r\nSubsB_Subscriber_GUIN not IN (Select Subs_GUIN From Table_Subscriber)";
                        myCommand.CommandText = mySQL;
                        myCommand.ExecuteNonQuery();
                    } catch (Exception) {
                    }
                    try {
                        // Creating the index fails while any duplicate e-mail remains, and that
                        // error is swallowed.
                        mySQL = "CREATE UNIQUE INDEX IX_Table_Subscriber_Email ON Table_Subscriber (Subs_Email)";
                        myCommand.CommandText = mySQL;
                        myCommand.ExecuteNonQuery();
                    } catch (Exception) {
                    }
                }

            } catch (Exception) {

            }
            return (r);
        }

    }



}
