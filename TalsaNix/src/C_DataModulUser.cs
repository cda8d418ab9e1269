/*
 * Signs a user in against Table_User through Program.DataModul and returns that user's
 * C_UserRights. GetRights first checks whether any admin row exists. If none does, it grants admin
 * rights and creates a default admin user. Otherwise it looks up the login and compares the
 * decrypted stored password with the one given. After a successful sign-in it saves the user name,
 * the remember flag and the password choice as user values. AddUser writes a one-row table built
 * from CreateTableUser's schema, and if that insert throws it edits the existing "Admin" row
 * instead.
 */
using System;
using System.Data;
using System.Data.Common;
using SoldeDex;

namespace TalsaNix
{
	public class C_DataModulUser
	{
		public static C_UserRights GetRights(String userName, String password, Boolean rememberPassword)
		{
			DataTable tableUser = new DataTable();
			return GetRights(userName, password, rememberPassword, tableUser);
		}

		public static C_UserRights GetRights(String userName, String password, Boolean rememberPassword, DataTable tableUser)
		{
			C_UserRights userRights = new C_UserRights();
			try
			{
				// The number of admin rows decides the path: at least one means a normal sign-in,
				// none means first-run setup.
				Fill("Select * From Table_User Where User_Admin = '1'", tableUser);

				if(tableUser != null)
				{
					if(tableUser.Rows.Count > 0)
					{
						userRights.IsAuthenticated = false;
						userRights.IsAdmin = false;
						Fill("Select * From Table_User Where User_Login = '" + (userName ?? "").Replace("'", "''") + "'", tableUser);
						if(tableUser != null && tableUser.Rows.Count > 0)
						{
							DataRow rowUser = tableUser.Rows[0];

							String storedPassword = C_AesEncryption.Decrypt(Global_FunLib.GetFieldValueString(rowUser, "User_Password"));
							String pass1 = null;
							if(storedPassword != null)
								pass1 = storedPassword.ToLower();

							String pass2 = null;
							// Both passwords are lowercased, so "Secret" matches a stored
							// "secret". A null or empty password becomes null, which matches only
							// when the decrypted stored value is also null.
							if(!String.IsNullOrEmpty(password))
								pass2 = password.ToLower();

							if(pass2 == pass1)
							{
								userRights = C_UserRights.FromXml(Global_FunLib.GetFieldValueString(rowUser, "User_Rights"));
								userRights.UserLogin = Global_FunLib.GetFieldValueString(rowUser, "User_Login");
								try
								{
									// If User_Guin can't be read, UserGuin keeps the value that
									// FromXml gave it.
									userRights.UserGuin = C_Functions.GetFieldValueLong(rowUser, "User_Guin");
								}
								catch {}
								userRights.IsAuthenticated = true;
								try
								{
									userRights.IsAdmin = Convert.ToBoolean(rowUser["User_Admin"]);
								}
								catch
								{
									userRights.IsAdmin = false;
								}

								C_Functions.SetUserValue("DefaultUserName", userName);
								C_Functions.SetUserValue("RememberPassword", (object)rememberPassword);

								if(rememberPassword)
								{
									// Only an encrypted copy of the password is stored. Without
									// the remember flag, the stored value is set to an empty
									// string.
									C_Functions.SetUserValue("DefaultPassword", C_AesEncryption.Encrypt(password));
								}
								else
								{
									C_Functions.SetUserValue("DefaultPassword", "");
								}
							}
						}
					}
					else
					{
						// When no admin exists, the call succeeds with admin rights whatever name
						// and password were given, and a user with login "Admin" is then written.
						userRights.SetAdmin();
						userRights.IsAuthenticated = true;
						AddUser(new C_User("Admin", "Administrator", "admin", userRights, true, true));
					}
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				// This runs even when an exception is rethrown. After any successful sign-in, a
				// login of "admin" in any letter case gets full admin rights, whatever the stored
				// User_Rights say.
				if(userRights.IsAuthenticated && userName != null && userName.ToLower() == "admin")
				{
					userRights.SetAdmin();
				}
			}
			return userRights;
		}

		public static void Fill(String sql, DataTable tableUser)
		{
			if(Program.DataModul != null)
			{
				// Start 0 and count Int32.MaxValue request all rows. When Program.DataModul is
				// null, nothing is filled and the table keeps the rows it already had.
				Program.DataModul.Fill(tableUser, sql, (DbTransaction)null, 0, Int32.MaxValue);
			}
		}

		public static Int32 AddUser(C_User user)
		{
			Int32 retValue = 0;
			DataTable tableUser = CreateTableUser();
			DataRow row = tableUser.NewRow();
			// The chained assignment gives the row and user.UserRights the same new random id.
			row["User_Guin"] = user.UserRights.UserGuin = C_Functions.GetRandomId();
			row["User_Login"] = user.UserLogin;
			row["User_Name"] = user.UserName;
			row["User_Password"] = C_AesEncryption.Encrypt(user.UserPassword);
			if(user.UserActive)
			{
				row["User_Active"] = 1;
			}
			else
			{
				row["User_Active"] = 0;
			}
			if(user.IsAdmin)
			{
				row["User_Admin"] = 1;
			}
			else
			{
				row["User_Admin"] = 0;
			}
			row["User_Rights"] = user.UserRights.ToXml();
			tableUser.Rows.Add(row);
			try
			{
				retValue = C_DataModulUser.Update(tableUser);
			}
			catch
			{
				try
				{
					// Any exception from the insert leads here. The row with login 'Admin' is
					// loaded and made admin and active, and its rights are replaced. If no such
					// row exists, Rows[0] throws, and C_Exception.ShowException shows the error
					// while retValue stays 0.
					DbDataAdapter adapter = C_DataModul.CreateDataAdapter("Select * From Table_User Where User_Login = 'Admin' ", Program.DataModul.DbConnection, false, null);

					tableUser = CreateTableUser();
					adapter.Fill(tableUser);
					DataRow rowAdmin = tableUser.Rows[0];
					rowAdmin.BeginEdit();
					rowAdmin["User_Admin"] = true;
					rowAdmin["User_Active"] = true;
					rowAdmin["User_Rights"] = user.UserRights.ToXml();
					rowAdmin.EndEdit();
					retValue = adapter.Update(tableUser);
				}
				catch(Exception ex)
				{
					C_Exception.ShowException(ex, true);
				}
			}
			return retValue;
		}

		/// <summary>
		/// User_Guin is long, and columns added by name alone are string columns. User_Guin and
		/// User_Login are non-null and unique, so a second row with a duplicate id or login fails
		/// locally with a ConstraintException.
		/// </summary>
		private static DataTable CreateTableUser()
		{
			DataTable tableUser = new DataTable("Table_User")
			{
				Columns =
				{
					{"User_Guin", typeof(long)},
					"User_Login",
					"User_Name",
					"User_Password",
					"User_Active",
					"User_Admin",
					"User_Rights"
				}
			};

			tableUser.Columns["User_Guin"].AllowDBNull = false;
			tableUser.Columns["User_Guin"].Unique = true;
			tableUser.Columns["User_Login"].AllowDBNull = false;
			tableUser.Columns["User_Login"].Unique = true;

			return tableUser;
		}

		public static Int32 Update(DataTable tableUser)
		{
			return Program.DataModul.Update(tableUser);
		}

		public static Int32 Update(DataSet dsUser)
		{
			return Program.DataModul.Update(dsUser);
		}
	}
}
