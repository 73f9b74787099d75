/*
 * Builds and checks the application's working folders and seed files, and also handles the main
 * window's registration state, its caption and a redraw timer. Most folder getters return a fixed
 * subfolder of My Pictures when IsBaseFolderSelectedByDefault is set, and otherwise build on
 * strBaseFolderOther. init0 fixes the working directory and the executable folder that the seeding
 * code later copies from, so it has to run before testConfigurationFolders.
 * testConfigurationFolders first runs the first-start pass, then repeats the folder and file
 * checks, so both passes only fill in what is missing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Principal;

namespace oblaria
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Maps the mode code to the two area flags: 1 turns both on, 2 keeps only black areas and
		/// 3 keeps only wait areas. Any other value leaves both flags as they were.
		/// </summary>
		public void initAreas()
		{
			if (intTypeOfAreasIncluded == 1)
			{
				isWaitAreasInclude = true;
				isBlackAreasInclude = true;
			}
			else if (intTypeOfAreasIncluded == 2)
			{
				isWaitAreasInclude = false;
				isBlackAreasInclude = true;
			}
			else if (intTypeOfAreasIncluded == 3)
			{
				isWaitAreasInclude = true;
				isBlackAreasInclude = false;
			}
		}

		public void regprogforgiveawayoftheday()
		{
		}

		
		public void init0()
		{
			// When the exception is terminating, the handler only stores the exception object in a
			// local variable and returns, so the process still ends.
			System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(
				(sender, e) =>
				{
					if (e.IsTerminating)
					{
						object problem = e.ExceptionObject;
					}
					return;
				}
				);
			// Makes relative paths resolve against the executable's folder rather than whatever
			// folder the process was started from.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.ExecutablePath));
			strCurrentDirectoryOfEXELocation2 = Path.GetDirectoryName(Application.ExecutablePath);
		}

		/// <summary>
		/// Each folder is created inside its own try block, so a failure on one folder does not
		/// stop the others. The file steps that follow have no such guard, so a failed copy or
		/// delete throws to the caller.
		/// </summary>
		public void testConfigurationFolders_FirstStart()
		{
			try
			{
				if (!Directory.Exists(this.GetCurrentApplicationDataFolderWithDatabase()))
					Directory.CreateDirectory(this.GetCurrentApplicationDataFolderWithDatabase());
			}
			catch (System.Exception e)
			{
			}
			try
			{
				if (!Directory.Exists(this.GetCurrentApplicationDataFolder_SAVE()))
					Directory.CreateDirectory(this.GetCurrentApplicationDataFolder_SAVE());
			}
			catch (System.Exception e)
			{
			}
			try
			{
				if (!Directory.Exists(this.GetCurrentApplicationDataFolder_TEMP()))
					Directory.CreateDirectory(this.GetCurrentApplicationDataFolder_TEMP());
			}
			catch (System.Exception e)
			{
			}
			try
			{
				if (!Directory.Exists(this.GetCurrentApplicationDataFolder_PARAMS()))
					Directory.CreateDirectory(this.GetCurrentApplicationDataFolder_MyPictures1());
			}
			catch (System.Exception e)
			{
			}
			// The fresh database is copied from the template only when maindb2.db is missing. The
			// copy does not overwrite, so existing user data survives.
			if (!File.Exists(this.GetCurrentMyPicturesFolder() + "\\database\\maindb2.db"))
			{
				File.Copy(this.strCurrentDirectoryOfEXELocation2 + "\\InitialFiles\\maindb0.db", this.GetCurrentMyPicturesFolder() + "\\database\\maindb2.db");
			}
			// Any maindb.db left in the database folder is deleted on every run.
			if (File.Exists(this.GetCurrentMyPicturesFolder() + "\\database\\maindb.db"))
			{
				File.Delete(this.GetCurrentMyPicturesFolder() + "\\database\\maindb.db");
			}
			if (!File.Exists(this.GetCurrentApplicationDataFolder_PARAMS() + "\\Options.ini"))
			{
				string s1, s2;
				s1 = this.strCurrentDirectoryOfEXELocation2 + "\\InitialFiles\\Options.ini";
				s2 = this.GetCurrentApplicationDataFolder_PARAMS() + "\\Options.ini";
				// Collapses doubled separators. For example, a params path ending in a backslash
				// plus "\Options.ini" would otherwise contain "\\".
				s2 = s2.Replace("\\\\", "\\");
				File.Copy(s1, s2);
			}
			if (!File.Exists(this.GetCurrentApplicationDataFolder_PARAMS() + "\\InitParams.ini"))
			{
				string s1, s2;
				s1 = this.strCurrentDirectoryOfEXELocation2 + "\\InitParams.ini";
				s2 = this.GetCurrentApplicationDataFolder_PARAMS() + "\\InitParams.ini";
				s2 = s2.Replace("\\\\", "\\");
				File.Copy(s1, s2);
			}
		}

		public void testConfigurationFolders()
		{
			// The first-start pass runs first. This pass then repeats the checks, so files or
			// folders still missing after it get one more attempt.
			this.testConfigurationFolders_FirstStart();

			try
			{
				if (!Directory.Exists(this.GetCurrentMyPicturesFolder() + "\\database"))
					Directory.CreateDirectory(this.GetCurrentMyPicturesFolder() + "\\database");
			}
			catch (System.Exception e)
			{
			}
			try
			{
				if (!Directory.Exists(this.GetCurrentApplicationDataFolder_PARAMS()))
					Directory.CreateDirectory(this.GetCurrentApplicationDataFolder_PARAMS());
			}
			catch (System.Exception e)
			{
			}
			if (!File.Exists(this.GetCurrentMyPicturesFolder() + "\\database\\maindb2.db"))
			{
				File.Copy(this.strCurrentDirectoryOfEXELocation2 + "\\InitialFiles\\maindb0.db", this.GetCurrentMyPicturesFolder() + "\\database\\maindb2.db");
			}
			if (!File.Exists(this.GetCurrentApplicationDataFolder_PARAMS() + "\\Options.ini"))
			{
				File.Copy(this.strCurrentDirectoryOfEXELocation2 + "\\InitialFiles\\Options.ini", this.GetCurrentApplicationDataFolder_PARAMS() + "\\Options.ini");
			}
			if (!File.Exists(this.GetCurrentApplicationDataFolder_PARAMS() + "\\InitParams.ini"))
			{
				File.Copy(this.strCurrentDirectoryOfEXELocation2 + "\\InitParams.ini", this.GetCurrentApplicationDataFolder_PARAMS() + "\\InitParams.ini");
			}
		}

		/// <summary>
		/// The label and the link are shown only while the program is unregistered. If the
		/// always-enabled flag is off, saving requires registration, and also requires id entry
		/// when id_enable is set. For example, registered with id_enable set but no id entered
		/// leaves bSave disabled.
		/// </summary>
		public void SetUserInterfaseToRegister()
		{
			this.label17.Visible = !Instance.boolIsProgramRegistered;
			this.linkLabel1.Visible = !Instance.boolIsProgramRegistered;
			if (bool_IsSaveButtonAnableAllTheTime)
			{
				SetSaveElemetsEnable(true);
			}
			else
			{
				if (id_enable)
				{
					this.bSave.Enabled = Instance.boolIsProgramRegistered && boolIsEnableSaveButton_id_entered;
				}
				else
				{
					this.bSave.Enabled = Instance.boolIsProgramRegistered;
				}
			}
			SetCaptionOfMainWindow("");
		}

		public void SetCaptionOfMainWindow(string additionalString)
		{
			// Expects the assembly to carry both a company and a product attribute. Indexing [0]
			// throws if either one is absent.
			Assembly assembly = System.Reflection.Assembly.GetAssembly(this.GetType());
			object[] result = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
			AssemblyCompanyAttribute assemblyCompanyAttribute = (AssemblyCompanyAttribute)result[0];
			string strCompany = assemblyCompanyAttribute.Company;

			object[] result1 = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			AssemblyProductAttribute assemblyProductAttribute = (AssemblyProductAttribute)result1[0];
			string strProduct = assemblyProductAttribute.Product;

			// The caption is additionalString, a space, then the product name. Unregistered copies
			// also get the localized "mdUnregisteredversion" text after two spaces. An empty
			// additionalString therefore leaves a leading space.
			if (!boolIsProgramRegistered)
				SetFormText(this, additionalString + " " + strProduct + "  " + GS("mdUnregisteredversion"));
			else
				SetFormText(this, additionalString + " " + strProduct);
		}

		public void GetTrialInformationAboutTrialLimitations()
		{
			_fpreset();
		}



		public string GetCurrentApplicationDataFolder_MyPictures1()
		{
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + @"\Evlalin Photo Collage Maker\params";
		}

		public string GetCurrentMyPicturesFolder_MyPictures1()
		{
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + @"\Evlalin Photo Collage Maker";
		}

		public string GetCurrentApplicationDataFolderWithDatabase()
		{
			if (IsBaseFolderSelectedByDefault)
			{
				return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + @"\Evlalin Photo Collage Maker\database";
			}
			else
			{
				return (strBaseFolderOther.Replace("\\\\", "\\") + @"\database");
			}
		}

		/// <summary>
		/// Files are bucketed into a folder named after the first two characters of the hash. For
		/// example, hash "ab12…" with postfix "_s" gives base\index\ab\ab12…_s.jp_. In parser mode,
		/// the folder is str_count instead and the file is name.jpg. The hash must have at least
		/// two characters or Substring throws.
		/// </summary>
		public string GetFullNameOfCashedFile_old(string strMD5, string postfix, string str_count, string name)
		{
			string str = strMD5;
			string str1 = str.Substring(0, 2);
			string str4;
			str4 = GetCurrentMyPicturesFolder() + @"\index\" + str1;
			if (IsItParserMode)
			{
				str4 = GetCurrentMyPicturesFolder() + @"\index\" + str_count;
			}
			try
			{
				// The bucket folder is created here, so callers can write straight to the returned
				// path.
				if (!Directory.Exists(str4))
					Directory.CreateDirectory(str4);
			}
			catch (System.Exception e)
			{
			}
			string str5;
			str5 = (GetCurrentMyPicturesFolder() + @"\index\" + str1 + @"\" + str + postfix + ".jp_");
			if (IsItParserMode)
			{
				str5 = (GetCurrentMyPicturesFolder() + @"\index\" + str_count + @"\" + name + ".jpg");
			}
			// Doubled backslashes are collapsed, then every backslash becomes the platform
			// separator.
			return str5.Replace("\\\\", "\\").Replace('\\', Path.DirectorySeparatorChar);
		}

		public string GetCurrentApplicationDataFolder_PARAMS()
		{
			return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + @"\Evlalin Photo Collage Maker\params";
		}

		public string GetCurrentMyPicturesFolder()
		{
			if (IsBaseFolderSelectedByDefault)
			{
				return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + @"\Evlalin Photo Collage Maker";
			}
			else
			{
				return strBaseFolderOther.Replace("\\\\", "\\");
			}
		}

		public string GetCurrentApplicationDataFolder_TEMP()
		{
			if (IsBaseFolderSelectedByDefault)
			{
				return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + @"\Evlalin Photo Collage Maker\temp";
			}
			else
			{
				return (strBaseFolderOther.Replace("\\\\", "\\") + @"\temp");
			}
		}

		public string GetCurrentApplicationDataFolder_SAVE()
		{
			if (IsBaseFolderSelectedByDefault)
			{
				return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + @"\Evlalin Photo Collage Maker\save";
			}
			else
			{
				return (strBaseFolderOther + @"\save");
			}
		}


		/// <summary>
		/// Returns the second value filled in by GetRegistrationInformationFunction_, or an empty
		/// string when the program is not registered.
		/// </summary>
		public string GetCurrentRegisteredUser()
		{
			string regName, regStrNumber;
			regName = "";
			regStrNumber = "";
			if (boolIsProgramRegistered)
				GetRegistrationInformationFunction_(ref regName, ref regStrNumber);

			return regStrNumber;
		}

		/// <summary>
		/// Returns the first value filled in by GetRegistrationInformationFunction_, or an empty
		/// string when the program is not registered.
		/// </summary>
		public string GetCurrentRegisteredKey()
		{
			string regName, regStrNumber;
			regName = "";
			regStrNumber = "";
			if (boolIsProgramRegistered)
				GetRegistrationInformationFunction_(ref regName, ref regStrNumber);

			return regName;

		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// The counter adds up elapsed milliseconds. Above 10000 it drops back to 5000, so it
			// stays bounded. For example, with a 100 ms interval it reaches 10100, then restarts
			// at 5000.
			this.intCounterOfTicksAfterChanges = this.intCounterOfTicksAfterChanges + this.timer1.Interval;
			if (this.intCounterOfTicksAfterChanges > 10000)
			{
				this.intCounterOfTicksAfterChanges = 5000;
			}
			if (this.parametersChanged_MustRedraw)
			{
				this.boolIsGoodRenderImageShowed = false;
				// The flag is cleared before the redraw starts, so a change made during
				// UpdateCurrentWorkedImage_ sets it again and causes one more redraw on a later
				// tick.
				this.parametersChanged_MustRedraw = false;
				this.UpdateCurrentWorkedImage_(ENUM_SPEED_MODES.FAST);
			}
		}


	}
}
