/*
 * Keeps the schema version numbers and the SQL text used to create and upgrade the application's
 * database, for both a SQL Server backend and a Firebird backend. CreateDatabaseSql formats the
 * SQL Server script, whose last statement inserts the version row, and throws if that INSERT text
 * cannot be found in the result. CreateDatabaseFirebirdSql formats the Firebird schema script and
 * then appends an insert of VersionGuid, VersionOfCreateScript and the running application's
 * ProductVersion. GetUpdateSql scans the Firebird step table exposed by UpdateDb and joins, in
 * array order, every step whose from and to versions both lie within the requested range. All
 * state is static and shared by the whole process: the fields are set when the type initialises,
 * two versions can be replaced through setters, and the step array can be written through the
 * reference UpdateDb returns. A database built from either creation script is stamped with
 * VersionOfCreateScript, so its upgrades continue from that version.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace QuavoNex
{
    /// <summary>
    /// Holds the database scripts and the schema version numbers shared by the client. Every member
    /// is static, so a version set here is seen by the whole process.
    /// </summary>
    public class C_Database
    {
        /// <summary>
        /// Schema identifier written into VERDB_GUID of a new Firebird database. The "N" format
        /// gives 32 hex digits with no dashes or braces, which fits exactly in the VARCHAR(32)
        /// column.
        /// </summary>
        public static string VersionGuid
        {
            get
            {
                // Formats on every call and returns a new string each time. Guid's "N" format
                // writes lowercase hex, and VERDB_GUID uses the case-insensitive UNICODE_CI
                // collation, so comparisons against the stored value ignore case either way.
                return _versionGuid.ToString("N");
            }
        }

        /// <summary>
        /// Process-wide value with a public setter and an initial value of 0.0.0.1. The setter
        /// stores whatever it is given, null included, with no check against the required or
        /// create-script versions. System.Version is immutable, so handing the same instance to
        /// many callers cannot let one of them alter it.
        /// </summary>
        public static Version CurrentDatabaseVersion
        {
            get
            {
                return _currentDatabaseVersion;
            }
            set
            {
                // Replaces the single shared reference, so every later read through the getter,
                // from any caller in the process, sees the new instance.
                _currentDatabaseVersion = value;
            }
        }

        /// <summary>
        /// Schema version this client expects. It is the same field that VersionRequiredByClient
        /// returns, so setting it here changes both properties.
        /// </summary>
        public static Version RequiredDatabaseVersion
        {
            get
            {
                return _requiredDatabaseVersion;
            }
            set
            {
                _requiredDatabaseVersion = value;
            }
        }

        /// <summary>
        /// Version stamped by the SQL Server creation script. It is fixed when the type
        /// initialises, because _createDatabaseSql concatenates it at that moment.
        /// </summary>
        public static Version VersionOfCreateScript
        {
            get
            {
                // There is no setter, so the value stays fixed for the life of the process and
                // always matches the version text already built into _createDatabaseSql.
                return _versionOfCreateScript;
            }
        }


        /// <summary>
        /// Reads the same backing field as RequiredDatabaseVersion. The two properties can never
        /// differ.
        /// </summary>
        public static Version VersionRequiredByClient
        {
            get
            {
                return _requiredDatabaseVersion;
            }
        }


        /// <summary>
        /// Lower version threshold kept separate from the schema version. It is only stored and
        /// returned here.
        /// </summary>
        public static Version VersionFactoryRequiredByClient
        {
            get
            {
                return _versionFactoryRequiredByClient;
            }
        }

        /// <summary>
        /// Must stay in step with the last step the creation scripts already contain. A new
        /// database starts at this version, and the update chain continues from there.
        /// </summary>
        private static Version _versionOfCreateScript = new Version(0, 0, 0, 7);

        private static Version _requiredDatabaseVersion = new Version("0.0.0.7");

        /// <summary>
        /// Only exposed through VersionFactoryRequiredByClient.
        /// </summary>
        private static Version _versionFactoryRequiredByClient = new Version(0, 0, 0, 4);

        /// <summary>
        /// The 32 hex digits must form a valid Guid, or the type fails to initialise.
        /// </summary>
        private static Guid _versionGuid = new Guid("5A39E8C56A874D379ACBD2B319FAC58A");

        private static Version _currentDatabaseVersion = new Version("0.0.0.1");

        /// <summary>
        /// The version literal is concatenated here, at type initialisation, not at call time.
        /// Changing _versionOfCreateScript later does not change this text. The text is also passed
        /// through string.Format, so any literal brace added to it must be doubled.
        /// </summary>
        private static string _createDatabaseSql = "\r\n\r\n" +
            "USE [EvraLiaEmaDB]\r\n" +
            "GO\r\n" +
            @"INSERT INTO [dbo].[Table_VersionDB] ([VerDB_GUID],[VerDB_VersionDB]) " +
            "\r\nVALUES ('AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA','" +
            _versionOfCreateScript.ToString() + "')";


        /// <summary>
        /// Returns the SQL Server creation script and refuses to return one that would leave the
        /// database without a version row.
        /// </summary>
        public static string CreateDatabaseSql(string databaseDirectory)
        {
            // string.Format throws FormatException if the template gains an unescaped "{" or "}".
            // A "{0}" placeholder would be replaced by databaseDirectory.
            string databaseSql = string.Format(_createDatabaseSql, databaseDirectory);

            // The search is ordinal and case-sensitive, and the text must match exactly, including
            // spacing. Reformatting the INSERT in the template makes this guard throw even though
            // the row is still inserted.
            if (databaseSql.IndexOf("INSERT INTO [dbo].[Table_VersionDB] ([VerDB_GUID],[VerDB_VersionDB])") < 0)
            {
                // This is a plain System.Exception, so callers cannot catch this case by a
                // narrower type. It is raised only after string.Format has succeeded, so a
                // malformed template fails with FormatException first and never reaches this
                // check.
                throw new Exception("Script for database creation does not contains version.");
            }

            // The returned text holds USE and GO lines. GO is a batch separator that SQL Server
            // client tools understand, not a T-SQL statement, so whatever runs this script must
            // split it on GO. The version value in the INSERT is the one captured when the type
            // initialised.
            return databaseSql;
        }


        /// <summary>
        /// Builds the full Firebird creation script and ends it with the version row. A fresh
        /// database therefore starts at VersionOfCreateScript and needs no update steps up to
        /// that version.
        /// </summary>
        public static string CreateDatabaseFirebirdSql(string databaseDirectory)
        {
            // Starts empty rather than null, so the variable holds a string before the first
            // append. C# string concatenation would treat null as empty anyway.
            string databaseSql = "";
            // The Firebird template goes through string.Format, so a brace written into any
            // trigger or comment there must be doubled. An unescaped brace throws FormatException
            // before any SQL runs.
            databaseSql += string.Format(_createDatabaseFirebirdSql, databaseDirectory);

            string versionSql = "\r\n\r\n" +
                "Insert Into TABLE_VERSIONDB (VERDB_GUID, VERDB_VERSIONDB, VERDB_VERSIONCLIENT)\r\n" +
                "VALUES ('" + VersionGuid + "', '" + VersionOfCreateScript.ToString() + "', '" +
                Application.ProductVersion.ToString() + "'); \r\n\r\n";
            // The version insert must come after the template. The template ends by restoring the
            // ";" terminator with SET TERM, and it creates the table and its triggers that this
            // insert relies on.
            databaseSql += versionSql;

            // Returns the script without running it. The script relies on script directives such
            // as SET SQL DIALECT, SET NAMES, SET CLIENTLIB and SET TERM, and it begins with CREATE
            // DATABASE. It must therefore be run by a Firebird script processor, not sent as a
            // single statement over an open connection.
            return databaseSql;
        }


        /// <summary>
        /// Exposes the Firebird update steps used by GetUpdateSql. It returns the array itself, so
        /// a caller that writes into it changes the steps for the whole process.
        /// </summary>
        public static string[,] UpdateDb
        {
            get
            {
                // The array is rectangular with two columns, the key and then the SQL. Adding a
                // step therefore means adding a whole row, placed in version order.
                return _UpdateDb;
            }
        }


        /// <summary>
        /// Schema for a new Firebird database, ordered by dependency: generators, a stub F_GET_GUID
        /// returning NULL, tables, primary keys, indices, triggers, and then the real F_GET_GUID,
        /// which CREATE OR ALTER swaps in. The stub lets TABLE_SUBSCRIBER_GUIN, which calls the
        /// function, compile before the real body exists. That body returns rand() *
        /// 10000000000000000 + 10, so rand() = 0.25 gives SUBS_GUIN 2500000000000010 on an insert
        /// or update that leaves it null or 0. The BI triggers take an ID from their generator only
        /// when the insert leaves it null. The DELETED triggers remove a deleted row's bind and
        /// sent-message rows.
        /// </summary>
        private static string _createDatabaseFirebirdSql = @"
/******************************************************************************/
/*            Generated by IBExpert 2021.9.4.1 30.12.2021 07:56:49   ver 7 new         */
/******************************************************************************/

SET SQL DIALECT 3;

SET NAMES UTF8;

SET CLIENTLIB 'C:\Firebird\Firebird_40\fbclient.dll';

CREATE DATABASE 'C:\ProgramData\EvraLia\SenderMatic emailer\UTILSTUDIOSENDERMATICDB_FB40.FDB'
USER 'SYSDBA' PASSWORD 'masterkey'
PAGE_SIZE 4096
DEFAULT CHARACTER SET UTF8 COLLATION UTF8;



/******************************************************************************/
/*                                 Generators                                 */
/******************************************************************************/

CREATE GENERATOR GEN_TABLE_CAMPAIGNGROUP_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_CAMPAIGN_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_COMPUTER_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_FILE_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_SENTMESSAGE_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_SETTING_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_SUBSCRIBERBIND_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_SUBSCRIBERLISTBIND_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_SUBSCRIBERLIST_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_SUBSCRIBER_ID START WITH 0 INCREMENT BY 1;
CREATE GENERATOR GEN_TABLE_VERSIONDB_ID START WITH 0 INCREMENT BY 1;


/******************************************************************************/
/*                              Stored functions                              */
/******************************************************************************/



SET TERM ^ ;

CREATE OR ALTER FUNCTION F_GET_GUID
RETURNS BIGINT
AS
BEGIN
  RETURN NULL;
END^






SET TERM ; ^



/******************************************************************************/
/*                                   Tables                                   */
/******************************************************************************/



CREATE TABLE TABLE_BLOCKLIST (
    BLOCK_ADDRESS  VARCHAR(110) NOT NULL COLLATE UNICODE_CI,
    BLOCK_DOMAIN   SMALLINT DEFAULT 0 NOT NULL,
    BLOCK_GUIN     BIGINT NOT NULL
);

CREATE TABLE TABLE_CAMPAIGN (
    CAMP_ID             INTEGER NOT NULL,
    CAMP_NAME           VARCHAR(250) NOT NULL COLLATE UNICODE_CI_AI,
    CAMP_DESCRIPTION    VARCHAR(4000) COLLATE UNICODE_CI_AI,
    CAMP_NUMBER         INTEGER,
    CAMP_GROUPID        INTEGER,
    CAMP_DATECREATED    TIMESTAMP DEFAULT '1753-01-01 00:00:00' NOT NULL,
    CAMP_DATEMODIFIED   TIMESTAMP NOT NULL,
    CAMP_DATELASTRUN    TIMESTAMP,
    CAMP_DATESCHEDULE   TIMESTAMP,
    CAMP_SUBJECT        VARCHAR(998) COLLATE UNICODE_CI_AI,
    CAMP_FROMNAME       VARCHAR(254) COLLATE UNICODE_CI_AI,
    CAMP_FROMEMAIL      VARCHAR(254) COLLATE UNICODE_CI,
    CAMP_TESTEMAIL      VARCHAR(254) COLLATE UNICODE_CI,
    CAMP_MESSAGETYPE    VARCHAR(2),
    CAMP_BODYTEXT       BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    CAMP_BODYHTML       BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    CAMP_BODYSEARCH     BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    CAMP_MIME           BLOB SUB_TYPE 0 SEGMENT SIZE 80,
    CAMP_EMAILFILTER    BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    CAMP_PLAINTEXTONLY  SMALLINT DEFAULT 0,
    CAMP_SCRIPTS        BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    CAMP_MODE           VARCHAR(2) COLLATE UNICODE_CI,
    CAMP_STATUS         VARCHAR(8) COLLATE UNICODE_CI,
    CAMP_GUIN           BIGINT NOT NULL
);

CREATE TABLE TABLE_CAMPAIGNGROUP (
    CAMPG_ID         INTEGER NOT NULL,
    CAMPG_NAME       VARCHAR(100) NOT NULL COLLATE UNICODE_CI_AI,
    CAMPG_USERGUIDS  BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    CAMPG_SMTP       VARCHAR(2048) COLLATE UNICODE_CI,
    CAMPG_GUIN       BIGINT NOT NULL
);

CREATE TABLE TABLE_COMPUTER (
    PC_ID                     BIGINT NOT NULL,
    PC_COMPUTERGUID           VARCHAR(32) NOT NULL COLLATE UNICODE_CI,
    PC_COMPUTERNAME           VARCHAR(50) NOT NULL COLLATE UNICODE_CI,
    PC_DATETIMELOGIN          TIMESTAMP NOT NULL,
    PC_SCHEDULINGENABLED      TIMESTAMP,
    PC_SCHEDULINGENABLEDDATE  TIMESTAMP,
    PC_SCHEDULINGORDERNO      INTEGER,
    PC_CHECKINTERVAL          INTEGER,
    PC_LASTTIMECHECK          TIMESTAMP,
    PC_NEXTTIMECHECK          TIMESTAMP,
    PC_TASKNAME               VARCHAR(50) COLLATE UNICODE_CI,
    PC_TASKGUID               CHAR(32) COLLATE UNICODE_CI,
    PC_TASKSTARTTIME          TIMESTAMP,
    PC_GUIN                   BIGINT NOT NULL
);

CREATE TABLE TABLE_IMPORTED (
    SIM_GUID             VARCHAR(32) NOT NULL COLLATE UNICODE_CI,
    SIM_TYPE             VARCHAR(3) NOT NULL,
    SIM_SUBSCRIBER       VARCHAR(32) COLLATE UNICODE_CI,
    SIM_DATA             VARCHAR(80) COLLATE UNICODE_CI,
    SIM_DATE             TIMESTAMP NOT NULL,
    SIM_SERIEGUID        VARCHAR(32) NOT NULL COLLATE UNICODE_CI,
    SIM_SUBSCRIBER_GUIN  BIGINT
);

CREATE TABLE TABLE_IMPORTSET (
    IMP_NAME        VARCHAR(40) COLLATE UNICODE_CI_AI,
    IMP_URI         VARCHAR(254) COLLATE UNICODE_CI,
    IMP_LOGIN       VARCHAR(120) COLLATE UNICODE_CI,
    IMP_PASSWORD    VARCHAR(32),
    IMP_ACCESSCODE  VARCHAR(32) COLLATE UNICODE_CI,
    IMP_TYPE        VARCHAR(16) COLLATE UNICODE_CI_AI,
    IMP_SETTINGS    VARCHAR(2048) COLLATE UNICODE_CI,
    IMP_SQL         VARCHAR(2048) COLLATE UNICODE_CI,
    IMP_CODEPAGE    INTEGER,
    IMP_ENCODING    VARCHAR(32) COLLATE UNICODE_CI_AI,
    IMP_SKIPROW     INTEGER,
    IMP_PARAM       VARCHAR(80) COLLATE UNICODE_CI,
    IMP_FIELDS      VARCHAR(4096) COLLATE UNICODE_CI,
    IMP_ENABLED     SMALLINT,
    IMP_ERRORBREAK  SMALLINT,
    IMP_SEPARATOR   VARCHAR(6),
    IMP_QUOTES      VARCHAR(2),
    IMP_GUIN        BIGINT NOT NULL
);

CREATE TABLE TABLE_INCOMINGEMAIL (
    DOWN_SERVER           VARCHAR(40) NOT NULL COLLATE UNICODE_CI,
    DOWN_LOGINNAME        VARCHAR(40) NOT NULL COLLATE UNICODE_CI,
    DOWN_FOLDERUID        INTEGER NOT NULL,
    DOWN_MESSAGEUID       VARCHAR(80) NOT NULL,
    DOWN_DATESEND         TIMESTAMP,
    DOWN_DATERECEIVED     TIMESTAMP,
    DOWN_DATEREAD         TIMESTAMP NOT NULL,
    DOWN_DOWNLOADSERIAL   VARCHAR(32) NOT NULL COLLATE UNICODE_CI,
    DOWN_CODE             VARCHAR(50) COLLATE UNICODE_CI,
    DOWN_COMMAND          VARCHAR(16) COLLATE UNICODE_CI,
    DOWN_PARAMETER        VARCHAR(16) COLLATE UNICODE_CI,
    DOWN_COMMANDGUID      VARCHAR(32) COLLATE UNICODE_CI,
    DOWN_DELETE           SMALLINT,
    DOWN_EMAILFROM        VARCHAR(166) COLLATE UNICODE_CI,
    DOWN_SUBJECT          VARCHAR(254) COLLATE UNICODE_CI_AI,
    DOWN_BODYHTML         VARCHAR(2096) COLLATE UNICODE_CI_AI,
    DOWN_BODYTEXT         VARCHAR(2096) COLLATE UNICODE_CI_AI,
    DOWN_MIME             BLOB SUB_TYPE 0 SEGMENT SIZE 80,
    DOWN_RETURNBACK       SMALLINT DEFAULT 0,
    DOWN_RETURNBACKEMAIL  VARCHAR(110) COLLATE UNICODE_CI,
    DOWN_GUIN             BIGINT NOT NULL
);

CREATE TABLE TABLE_LOG (
    LOG_TYPE     VARCHAR(8) COLLATE UNICODE_CI,
    LOG_COMMAND  VARCHAR(50) COLLATE UNICODE_CI,
    LOG_MESSAGE  VARCHAR(2096) COLLATE UNICODE_CI_AI,
    LOG_DATA     VARCHAR(1024) COLLATE UNICODE_CI_AI,
    LOG_DATE     TIMESTAMP NOT NULL,
    LOG_GUIN     BIGINT NOT NULL
);

CREATE TABLE TABLE_POP (
    POP_ACCOUNTNAME           VARCHAR(166) COLLATE UNICODE_CI,
    POP_SERVERTYPE            VARCHAR(4) COLLATE UNICODE_CI,
    POP_SERVER                VARCHAR(110) COLLATE UNICODE_CI,
    POP_PORT                  INTEGER,
    POP_USESSL                SMALLINT,
    POP_LOGINNAME             VARCHAR(128) COLLATE UNICODE_CI,
    POP_PASSWORD              VARCHAR(1024),
    POP_AUTHENTICATIONMETHOD  VARCHAR(20) COLLATE UNICODE_CI,
    POP_DESCRIPTION           BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    POP_ENABLED               SMALLINT,
    POP_MODE                  VARCHAR(16) COLLATE UNICODE_CI,
    POP_ORGANIZATION          VARCHAR(255) COLLATE UNICODE_CI_AI,
    POP_EMAIL                 VARCHAR(255) COLLATE UNICODE_CI,
    POP_REMEMBERPASSWORD      SMALLINT,
    POP_ENCRYPTIONTYPE        VARCHAR(8) COLLATE UNICODE_CI,
    POP_STATUS                VARCHAR(16) COLLATE UNICODE_CI,
    POP_ISDEFAULT             SMALLINT,
    POP_ORDERINDEX            INTEGER,
    POP_STARTTIME             TIMESTAMP,
    POP_ENDTIME               TIMESTAMP,
    POP_CONNECTIONERROR       BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    POP_FOLDERID              BIGINT,
    POP_FOLDER                VARCHAR(128) COLLATE UNICODE_CI,
    POP_FOLDERFRIENDLY        VARCHAR(128) COLLATE UNICODE_CI,
    POP_DELETEMESSAGE         SMALLINT,
    POP_MARKASREAD            SMALLINT,
    POP_RETURNCONDITIONS      BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    POP_RETURNBACK            SMALLINT DEFAULT 0,
    POP_GUIN                  BIGINT NOT NULL
);

CREATE TABLE TABLE_SENTMESSAGE (
    SENTM_ID               INTEGER NOT NULL,
    SENTM_SUBSCRIBERGUID   VARCHAR(32) NOT NULL COLLATE UNICODE_CI,
    SENTM_EMAIL            VARCHAR(110) NOT NULL COLLATE UNICODE_CI,
    SENTM_TIME             TIMESTAMP NOT NULL,
    SENTM_SENTTYPE         VARCHAR(1) COLLATE UNICODE_CI,
    SENTM_VIEWMSG          SMALLINT,
    SENTM_CLICKMSG         SMALLINT,
    SENTM_COMPUTERNAME     VARCHAR(32) COLLATE UNICODE_CI,
    SENTM_ERRORMESSAGE     BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    SENTM_GUIN             BIGINT NOT NULL,
    SENTM_SERIE_GUIN       BIGINT,
    SENTM_CAMPAIGN_GUIN    BIGINT NOT NULL,
    SENTM_SUBSCRIBER_GUIN  BIGINT NOT NULL,
    SENTM_SENT             SMALLINT NOT NULL
);

CREATE TABLE TABLE_SETTING (
    SET_ID             INTEGER NOT NULL,
    SET_GROUPNAME      VARCHAR(32),
    SET_NAME           VARCHAR(70) NOT NULL COLLATE UNICODE_CI,
    SET_VALUE          BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    SET_ORDERINDEX     INTEGER,
    SET_DATATYPE       VARCHAR(80),
    SET_STATUS         VARCHAR(9) COLLATE UNICODE_CI,
    SET_GUIN           BIGINT NOT NULL,
    SET_USER_GUIN      BIGINT,
    SET_CAMPAIGN_GUIN  BIGINT
);

CREATE TABLE TABLE_SUBSCRIBER (
    SUBS_ID                      INTEGER NOT NULL,
    SUBS_GUID                    VARCHAR(32) NOT NULL COLLATE UNICODE_CI,
    SUBS_EMAIL                   VARCHAR(110) NOT NULL COLLATE UNICODE_CI,
    SUBS_FIRSTNAME               VARCHAR(100) COLLATE UNICODE_CI_AI,
    SUBS_MIDDLENAME              VARCHAR(100) COLLATE UNICODE_CI_AI,
    SUBS_LASTNAME                VARCHAR(100) COLLATE UNICODE_CI_AI,
    SUBS_TITLE                   VARCHAR(30) COLLATE UNICODE_CI_AI,
    SUBS_DATEOFBIRTH             TIMESTAMP,
    SUBS_OCCUPATION              VARCHAR(40) COLLATE UNICODE_CI_AI,
    SUBS_COMPANY                 VARCHAR(100) COLLATE UNICODE_CI_AI,
    SUBS_PHONENUMBER             VARCHAR(30) COLLATE UNICODE_CI_AI,
    SUBS_FAXNUMBER               VARCHAR(30) COLLATE UNICODE_CI_AI,
    SUBS_MOBILENUMBER            VARCHAR(30) COLLATE UNICODE_CI_AI,
    SUBS_STREET                  VARCHAR(120) COLLATE UNICODE_CI_AI,
    SUBS_CITY                    VARCHAR(80) COLLATE UNICODE_CI_AI,
    SUBS_POSTALCODE              VARCHAR(10) COLLATE UNICODE_CI_AI,
    SUBS_STATE                   VARCHAR(80) COLLATE UNICODE_CI_AI,
    SUBS_COUNTRY                 VARCHAR(80) COLLATE UNICODE_CI_AI,
    SUBS_COUNTRYCODE             VARCHAR(3) COLLATE UNICODE_CI,
    SUBS_TEXT1                   VARCHAR(100) COLLATE UNICODE_CI_AI,
    SUBS_TEXT2                   VARCHAR(100) COLLATE UNICODE_CI_AI,
    SUBS_TEXT3                   VARCHAR(100) COLLATE UNICODE_CI_AI,
    SUBS_STATUS                  SMALLINT,
    SUBS_BARCODE                 VARCHAR(128) COLLATE UNICODE_CI,
    SUBS_DATEADDED               TIMESTAMP DEFAULT '1753-01-01 00:00:00' NOT NULL,
    SUBS_GENDER                  VARCHAR(1) COLLATE UNICODE_CI,
    SUBS_IMPORT_GUID             VARCHAR(32) COLLATE UNICODE_CI,
    SUBS_RETURNCOUNT             DOUBLE PRECISION DEFAULT 0 NOT NULL,
    SUBS_RETURNBACKDATERECEIVED  TIMESTAMP,
    SUBS_SALUTATION              VARCHAR(100) COLLATE UNICODE_CI_AI,
    SUBS_CREDITCARD              VARCHAR(32) COLLATE UNICODE_CI,
    SUBS_CODE                    VARCHAR(32) COLLATE UNICODE_CI,
    SUBS_CREDIT                  NUMERIC(12,3),
    SUBS_DISCOUNT                NUMERIC(12,3),
    SUBS_NUMBER1                 NUMERIC(12,3),
    SUBS_NUMBER2                 NUMERIC(12,3),
    SUBS_GUIN                    BIGINT NOT NULL
);

CREATE TABLE TABLE_SUBSCRIBERBIND (
    SUBSB_ID                   INTEGER NOT NULL,
    SUBSB_DATESUBSCRIBE        TIMESTAMP NOT NULL,
    SUBSB_SUBSCRIBERLIST_GUIN  BIGINT NOT NULL,
    SUBSB_SUBSCRIBER_GUIN      BIGINT NOT NULL
);

CREATE TABLE TABLE_SUBSCRIBERLIST (
    SUBSL_ID                INTEGER NOT NULL,
    SUBSL_NAME              VARCHAR(100) NOT NULL COLLATE UNICODE_CI_AI,
    SUBSL_SUBSCRIBEEMAIL    VARCHAR(110) COLLATE UNICODE_CI,
    SUBSL_UNSUBSCRIBEEMAIL  VARCHAR(110) COLLATE UNICODE_CI,
    SUBSL_CAMPAIGNGROUP_ID  BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    SUBSL_GUIN              BIGINT NOT NULL,
    SUBSL_POP_GUIN          BIGINT
);

CREATE TABLE TABLE_SUBSCRIBERLISTBIND (
    SUBSLB_ID                   INTEGER NOT NULL,
    SUBSLB_CAMPAIGN_GUIN        BIGINT NOT NULL,
    SUBSLB_SUBSCRIBERLIST_GUIN  BIGINT NOT NULL
);

CREATE TABLE TABLE_TEMPLATE (
    EML_LANGUAGE      VARCHAR(5) COLLATE UNICODE_CI_AI,
    EML_NAME          VARCHAR(128) NOT NULL COLLATE UNICODE_CI_AI,
    EML_VERSION       VARCHAR(16) COLLATE UNICODE_CI_AI,
    EML_CONTENT       BLOB SUB_TYPE 0 SEGMENT SIZE 80,
    EML_USERTEMPLATE  SMALLINT,
    EML_STATUS        VARCHAR(8) COLLATE UNICODE_CI,
    EML_DATETIME      TIMESTAMP NOT NULL,
    EML_GUIN          BIGINT NOT NULL
);

CREATE TABLE TABLE_UNDELIVERED (
    UN_ID               INTEGER NOT NULL,
    UN_SUBSCRIBER_GUIN  BIGINT NOT NULL,
    UN_ERROR_CODE       VARCHAR(16),
    UN_DATE             TIMESTAMP DEFAULT current_timestamp NOT NULL
);

CREATE TABLE TABLE_UNSUBSCRIBE (
    UNSUB_EMAIL       VARCHAR(110) NOT NULL COLLATE UNICODE_CI,
    UNSUB_DATE        TIMESTAMP NOT NULL,
    UNSUB_GUIN        BIGINT NOT NULL,
    UNSUB_SUBSL_GUIN  BIGINT
);

CREATE TABLE TABLE_USER (
    USER_LOGIN     VARCHAR(50) NOT NULL COLLATE UNICODE_CI,
    USER_NAME      VARCHAR(100) COLLATE UNICODE_CI_AI,
    USER_PASSWORD  VARCHAR(1024),
    USER_ACTIVE    SMALLINT DEFAULT 1,
    USER_ADMIN     SMALLINT,
    USER_RIGHTS    BLOB SUB_TYPE 1 SEGMENT SIZE 80,
    USER_GUIN      BIGINT NOT NULL
);

CREATE TABLE TABLE_USERGROUPACCESS (
    USGA_USER_GUID   VARCHAR(32) COLLATE UNICODE_CI,
    USGA_CAMPG_GUID  VARCHAR(32) COLLATE UNICODE_CI,
    USGA_ALLOWED     SMALLINT,
    USGA_GUIN        BIGINT NOT NULL,
    USGA_USER_GUIN   BIGINT,
    USGA_CAMPG_GUIN  BIGINT
);

CREATE TABLE TABLE_VERSIONDB (
    VERDB_GUID            VARCHAR(32) NOT NULL COLLATE UNICODE_CI,
    VERDB_VERSIONDB       VARCHAR(20) NOT NULL COLLATE UNICODE_CI,
    VERDB_VERSIONCLIENT   VARCHAR(20) COLLATE UNICODE_CI,
    VERDB_VERSIONFACTORY  VARCHAR(20) COLLATE UNICODE_CI,
    VERDB_ID              INTEGER NOT NULL,
    VERDB_UPDATE_FROM     VARCHAR(10) COLLATE UNICODE_CI_AI,
    VERDB_GUIN            BIGINT NOT NULL
);

CREATE TABLE TABLE_WORD (
    WORD_SUBJECTFORMAT        VARCHAR(256) COLLATE UNICODE_CI_AI,
    WORD_BODYFORMAT           VARCHAR(256) COLLATE UNICODE_CI_AI,
    WORD_UNLOCKED             SMALLINT,
    WORD_DESCRIPTION          VARCHAR(2096) COLLATE UNICODE_CI_AI,
    WORD_COMMAND              VARCHAR(1) COLLATE UNICODE_CI,
    WORD_USEDDATETIME         TIMESTAMP,
    WORD_GUIN                 BIGINT NOT NULL,
    WORD_SUBSCRIBERLIST_GUIN  BIGINT
);



/******************************************************************************/
/*                                Primary keys                                */
/******************************************************************************/

ALTER TABLE TABLE_BLOCKLIST ADD CONSTRAINT PK_TABLE_BLOCKLIST PRIMARY KEY (BLOCK_GUIN);
ALTER TABLE TABLE_CAMPAIGN ADD CONSTRAINT PK_TABLE_CAMPAIGN PRIMARY KEY (CAMP_GUIN);
ALTER TABLE TABLE_CAMPAIGNGROUP ADD CONSTRAINT PK_TABLE_CAMPAIGNGROUP PRIMARY KEY (CAMPG_GUIN);
ALTER TABLE TABLE_COMPUTER ADD CONSTRAINT PK_TABLE_COMPUTER PRIMARY KEY (PC_GUIN);
ALTER TABLE TABLE_IMPORTED ADD CONSTRAINT PK_TABLE_IMPORTED PRIMARY KEY (SIM_GUID, SIM_TYPE);
ALTER TABLE TABLE_IMPORTSET ADD CONSTRAINT PK_TABLE_IMPORTSET PRIMARY KEY (IMP_GUIN);
ALTER TABLE TABLE_INCOMINGEMAIL ADD CONSTRAINT PK_TABLE_INCOMINGEMAIL PRIMARY KEY (DOWN_GUIN);
ALTER TABLE TABLE_LOG ADD CONSTRAINT TABLE_LOG_PK_TABLE_LOG PRIMARY KEY (LOG_GUIN);
ALTER TABLE TABLE_POP ADD CONSTRAINT TABLE_POP_PK_TABLE_POP PRIMARY KEY (POP_GUIN);
ALTER TABLE TABLE_SENTMESSAGE ADD CONSTRAINT PK_TABLE_SENTMESSAGE PRIMARY KEY (SENTM_GUIN);
ALTER TABLE TABLE_SETTING ADD CONSTRAINT TABLE_SETTING_PK_TABLE_SETTING PRIMARY KEY (SET_GUIN);
ALTER TABLE TABLE_SUBSCRIBER ADD CONSTRAINT PK_TABLE_SUBSCRIBER PRIMARY KEY (SUBS_GUIN);
ALTER TABLE TABLE_SUBSCRIBERBIND ADD CONSTRAINT PK_TABLE_SUBSCRIBERBIND PRIMARY KEY (SUBSB_SUBSCRIBERLIST_GUIN, SUBSB_SUBSCRIBER_GUIN);
ALTER TABLE TABLE_SUBSCRIBERLIST ADD CONSTRAINT PK_TABLE_SUBSCRIBERLIST PRIMARY KEY (SUBSL_GUIN);
ALTER TABLE TABLE_SUBSCRIBERLISTBIND ADD CONSTRAINT PK_TABLE_SUBSCRIBERLISTBIND PRIMARY KEY (SUBSLB_SUBSCRIBERLIST_GUIN, SUBSLB_CAMPAIGN_GUIN);
ALTER TABLE TABLE_TEMPLATE ADD CONSTRAINT PK_TABLE_TEMPLATE PRIMARY KEY (EML_GUIN);
ALTER TABLE TABLE_UNDELIVERED ADD CONSTRAINT PK_TABLE_UNDELIVERED PRIMARY KEY (UN_ID);
ALTER TABLE TABLE_UNSUBSCRIBE ADD CONSTRAINT PK_TABLE_UNSUBSCRIBE PRIMARY KEY (UNSUB_GUIN);
ALTER TABLE TABLE_USER ADD CONSTRAINT PK_TABLE_USER_LOGIN PRIMARY KEY (USER_GUIN);
ALTER TABLE TABLE_USERGROUPACCESS ADD CONSTRAINT PK_TABLE_USERGROUPACCESS PRIMARY KEY (USGA_GUIN);
ALTER TABLE TABLE_VERSIONDB ADD CONSTRAINT PK_TABLE_VERSIONDB PRIMARY KEY (VERDB_GUIN);
ALTER TABLE TABLE_WORD ADD CONSTRAINT PK_TABLE_WORD PRIMARY KEY (WORD_GUIN);


/******************************************************************************/
/*                                  Indices                                   */
/******************************************************************************/

CREATE UNIQUE INDEX IX_TABLE_BLOCKLIST_ADDRESS ON TABLE_BLOCKLIST (BLOCK_ADDRESS);
CREATE INDEX TABLE_BLOCKLIST_DOMAIN ON TABLE_BLOCKLIST (BLOCK_DOMAIN);
CREATE UNIQUE INDEX IX_TABLE_CAMPAIGN_CAMP_ID ON TABLE_CAMPAIGN (CAMP_ID);
CREATE UNIQUE INDEX IX_TABLE_CAMPAIGNGROUP_CAMPG_ID ON TABLE_CAMPAIGNGROUP (CAMPG_ID);
CREATE UNIQUE INDEX IX_TABLE_COMPUTER_COMPUTERID ON TABLE_COMPUTER (PC_ID);
CREATE UNIQUE INDEX TABLE_COMPUTER_COMPUTER_GUID ON TABLE_COMPUTER (PC_COMPUTERGUID);
CREATE INDEX TABLE_IMPORTED_DATE ON TABLE_IMPORTED (SIM_DATE);
CREATE UNIQUE INDEX IX_TABLE_INCOMINGEMAIL_UNIQUE ON TABLE_INCOMINGEMAIL (DOWN_SERVER, DOWN_LOGINNAME, DOWN_FOLDERUID, DOWN_MESSAGEUID);
CREATE UNIQUE INDEX IX_TABLE_SENTMESSAGE_SENTM_ID ON TABLE_SENTMESSAGE (SENTM_ID);
CREATE INDEX IX_TABLE_SENTMESSAGE_SUBS_GUIN ON TABLE_SENTMESSAGE (SENTM_SUBSCRIBER_GUIN);
CREATE INDEX TABLE_SENTMESSAGE_CAMP_EMAIL ON TABLE_SENTMESSAGE (SENTM_CAMPAIGN_GUIN, SENTM_EMAIL, SENTM_SENT);
CREATE INDEX TABLE_SENTMESSAGE_CAMP_GUID ON TABLE_SENTMESSAGE (SENTM_CAMPAIGN_GUIN);
CREATE INDEX TABLE_SENTMESSAGE_EMAIL ON TABLE_SENTMESSAGE (SENTM_EMAIL);
CREATE INDEX TABLE_SENTMESSAGE_SENT ON TABLE_SENTMESSAGE (SENTM_SENT);
CREATE INDEX TABLE_SENTMESSAGE_SENTTYPE ON TABLE_SENTMESSAGE (SENTM_SENTTYPE);
CREATE UNIQUE INDEX IX_TABLE_SETTING_SET_ID ON TABLE_SETTING (SET_ID);
CREATE INDEX IX_TABLE_SETTING_UNIQUE ON TABLE_SETTING (SET_USER_GUIN, SET_CAMPAIGN_GUIN, SET_GROUPNAME, SET_NAME);
CREATE INDEX INDEX_SUBSCRIBER ON TABLE_SUBSCRIBER (SUBS_GUID);
CREATE UNIQUE INDEX IX_TABLE_SUBSCRIBER_EMAIL ON TABLE_SUBSCRIBER (SUBS_EMAIL);
CREATE UNIQUE INDEX IX_TABLE_SUBSCRIBER_SUBS_ID ON TABLE_SUBSCRIBER (SUBS_ID);
CREATE INDEX TABLE_SUBSCRIBER_RETURN ON TABLE_SUBSCRIBER (SUBS_RETURNCOUNT);
CREATE INDEX TABLE_SUBSCRIBERBIND_LGUIN ON TABLE_SUBSCRIBERBIND (SUBSB_SUBSCRIBERLIST_GUIN);
CREATE INDEX TABLE_SUBSCRIBERBIND_SUBS_GUIN ON TABLE_SUBSCRIBERBIND (SUBSB_SUBSCRIBER_GUIN);
CREATE INDEX TABLE_SUBSCRIBERLIST_POP_GUIN ON TABLE_SUBSCRIBERLIST (SUBSL_POP_GUIN);
CREATE INDEX TABLE_SUBSCRIBERLISTBIND_CAMP ON TABLE_SUBSCRIBERLISTBIND (SUBSLB_CAMPAIGN_GUIN);
CREATE INDEX TABLE_SUBSCRIBERLISTBIND_LIST ON TABLE_SUBSCRIBERLISTBIND (SUBSLB_SUBSCRIBERLIST_GUIN);
CREATE UNIQUE INDEX IX_TABLE_TEMPLATE_EML_NAME ON TABLE_TEMPLATE (EML_NAME);
CREATE INDEX TABLE_UNDELIVERED_DATE ON TABLE_UNDELIVERED (UN_DATE);
CREATE INDEX TABLE_UNDELIVERED_SUBSCRIBER ON TABLE_UNDELIVERED (UN_SUBSCRIBER_GUIN);
CREATE INDEX IX_TABLE_UNSUBSCRIBE_UNIQUE ON TABLE_UNSUBSCRIBE (UNSUB_EMAIL, UNSUB_SUBSL_GUIN);
CREATE INDEX TABLE_UNSUBSCRIBE_EMAIL ON TABLE_UNSUBSCRIBE (UNSUB_EMAIL);
CREATE INDEX TABLE_UNSUBSCRIBE_LGUID ON TABLE_UNSUBSCRIBE (UNSUB_SUBSL_GUIN);
CREATE UNIQUE INDEX IX_TABLE_USER_USER_LOGIN ON TABLE_USER (USER_LOGIN);
CREATE INDEX TABLE_USERGROUPACCESS_GUID ON TABLE_USERGROUPACCESS (USGA_USER_GUIN, USGA_CAMPG_GUIN);
CREATE INDEX TABLE_WORD_WORD_SUBSCRIBERLIST ON TABLE_WORD (WORD_SUBSCRIBERLIST_GUIN);


/******************************************************************************/
/*                                  Triggers                                  */
/******************************************************************************/



SET TERM ^ ;



/******************************************************************************/
/*                            Triggers for tables                             */
/******************************************************************************/



/* Trigger: TABLE_CAMPAIGNGROUP_BI */
CREATE OR ALTER TRIGGER TABLE_CAMPAIGNGROUP_BI FOR TABLE_CAMPAIGNGROUP
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.campg_id is null) then     new.campg_id = gen_id(gen_table_campaigngroup_id,1); end
^

/* Trigger: TABLE_CAMPAIGN_BI */
CREATE OR ALTER TRIGGER TABLE_CAMPAIGN_BI FOR TABLE_CAMPAIGN
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.camp_id is null) then     new.camp_id = gen_id(gen_table_campaign_id,1); end
^

/* Trigger: TABLE_CAMPAIGN_DELETED */
CREATE OR ALTER TRIGGER TABLE_CAMPAIGN_DELETED FOR TABLE_CAMPAIGN
ACTIVE AFTER DELETE POSITION 0
AS begin   delete from TABLE_SUBSCRIBERLISTBIND where SUBSLB_CAMPAIGN_GUIN = old.camp_guin;   delete from table_sentmessage where SENTM_CAMPAIGN_GUIN = old.camp_guin; end
^

/* Trigger: TABLE_COMPUTER_BI */
CREATE OR ALTER TRIGGER TABLE_COMPUTER_BI FOR TABLE_COMPUTER
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.pc_id is null) then     new.pc_id = gen_id(gen_table_computer_id,1); end
^

/* Trigger: TABLE_IMPORTED_SUBS_GUIN */
CREATE OR ALTER TRIGGER TABLE_IMPORTED_SUBS_GUIN FOR TABLE_IMPORTED
ACTIVE BEFORE INSERT OR UPDATE POSITION 0
AS begin   if (new.sim_subscriber_guin is null) then   begin     for select Subs_Guin from table_subscriber where Subs_Guid = new.sim_subscriber into new.sim_subscriber_guin     do     begin      break;     end   end end
^

/* Trigger: TABLE_SENTMESSAGE_BI */
CREATE OR ALTER TRIGGER TABLE_SENTMESSAGE_BI FOR TABLE_SENTMESSAGE
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.sentm_id is null) then     new.sentm_id = gen_id(gen_table_sentmessage_id,1); end
^

/* Trigger: TABLE_SENTMESSAGE_SUBS_GUID */
CREATE OR ALTER TRIGGER TABLE_SENTMESSAGE_SUBS_GUID FOR TABLE_SENTMESSAGE
ACTIVE BEFORE INSERT OR UPDATE POSITION 0
AS begin   if (new.sentm_subscriberguid is null or (new.sentm_subscriberguid = '') ) then   begin    for select Subs_Guid from table_subscriber where Subs_Guin = new.sentm_subscriber_guin    into new.sentm_subscriberguid     do     begin      break;     end   end end
^

/* Trigger: TABLE_SENTMESSAGE_VALIDATE */
CREATE OR ALTER TRIGGER TABLE_SENTMESSAGE_VALIDATE FOR TABLE_SENTMESSAGE
ACTIVE BEFORE INSERT OR UPDATE POSITION 0
AS begin   new.sentm_sent = 0;   if ((new.sentm_senttype = 'F')   and ((new.sentm_errormessage is null) or (Trim(new.sentm_errormessage) = ''))) then   begin      new.sentm_sent = 1;   end end
^

/* Trigger: TABLE_SETTING_BI */
CREATE OR ALTER TRIGGER TABLE_SETTING_BI FOR TABLE_SETTING
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.set_id is null) then     new.set_id = gen_id(gen_table_setting_id,1); end
^

/* Trigger: TABLE_SUBSCRIBERBIND_BI */
CREATE OR ALTER TRIGGER TABLE_SUBSCRIBERBIND_BI FOR TABLE_SUBSCRIBERBIND
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.subsb_id is null) then     new.subsb_id = gen_id(gen_table_subscriberbind_id,1); end
^

/* Trigger: TABLE_SUBSCRIBERLISTBIND_BI */
CREATE OR ALTER TRIGGER TABLE_SUBSCRIBERLISTBIND_BI FOR TABLE_SUBSCRIBERLISTBIND
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.subslb_id is null) then     new.subslb_id = gen_id(gen_table_subscriberlistbind_id,1); end
^

/* Trigger: TABLE_SUBSCRIBERLIST_BI */
CREATE OR ALTER TRIGGER TABLE_SUBSCRIBERLIST_BI FOR TABLE_SUBSCRIBERLIST
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.subsl_id is null) then     new.subsl_id = gen_id(gen_table_subscriberlist_id,1); end
^

/* Trigger: TABLE_SUBSCRIBERLIST_DELETED */
CREATE OR ALTER TRIGGER TABLE_SUBSCRIBERLIST_DELETED FOR TABLE_SUBSCRIBERLIST
ACTIVE AFTER DELETE POSITION 0
AS begin   delete from table_subscriberlistbind where SUBSLB_SUBSCRIBERLIST_GUIN = old.subsl_guin; end
^

/* Trigger: TABLE_SUBSCRIBER_BI */
CREATE OR ALTER TRIGGER TABLE_SUBSCRIBER_BI FOR TABLE_SUBSCRIBER
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.subs_id is null) then     new.subs_id = gen_id(gen_table_subscriber_id,1); end
^

/* Trigger: TABLE_SUBSCRIBER_DELETED */
CREATE OR ALTER TRIGGER TABLE_SUBSCRIBER_DELETED FOR TABLE_SUBSCRIBER
ACTIVE AFTER DELETE POSITION 0
AS begin   delete from table_subscriberbind where  SUBSB_SUBSCRIBER_GUIN = old.subs_guin; end
^

/* Trigger: TABLE_SUBSCRIBER_GUIN */
CREATE OR ALTER TRIGGER TABLE_SUBSCRIBER_GUIN FOR TABLE_SUBSCRIBER
ACTIVE BEFORE INSERT OR UPDATE POSITION 0
AS begin   if ((new.subs_guin is null) or (new.subs_guin = 0))  then   begin     new.subs_guin = f_get_guid();   end end
^

/* Trigger: TABLE_VERSIONDB_BI */
CREATE OR ALTER TRIGGER TABLE_VERSIONDB_BI FOR TABLE_VERSIONDB
ACTIVE BEFORE INSERT POSITION 0
as begin   if (new.verdb_id is null) then     new.verdb_id = gen_id(gen_table_versiondb_id,1); end
^

/* Trigger: TABLE_VERSIONDB_GUIN */
CREATE OR ALTER TRIGGER TABLE_VERSIONDB_GUIN FOR TABLE_VERSIONDB
ACTIVE BEFORE INSERT OR UPDATE POSITION 0
AS begin   if (new.verdb_guin is null) then   begin     new.verdb_guin = 999999;   end end
^
SET TERM ; ^



/******************************************************************************/
/*                              Stored functions                              */
/******************************************************************************/



SET TERM ^ ;

CREATE OR ALTER FUNCTION F_GET_GUID
RETURNS BIGINT
AS
begin   return (rand() * 10000000000000000) + 10; end^



SET TERM ; ^

";

        /// <summary>
        /// Dictionaty for database udpates.
        /// </summary>
        /// <remarks>
        /// First element is key that is:
        /// from_version + '_' + to_version. For example:
        /// "0.7.1.28_0.7.1.30" - for updating database from version 0.7.1.28 to version 0.7.1.30
        /// Second element is sql script.
        /// </remarks>
        public static string[,] databaseUpdateScripts = new string[,] {

            {"0.0.0.2_0.0.0.3",
             "\r\n" +
             "ALTER TABLE dbo.Table_Pop ADD\r\n" +
	            "\tPop_ReturnConditions nvarchar(MAX) NULL,\r\n" +
	            "\tPop_ReturnBack bit NULL\r\n" +
             "GO\r\n" +
            "ALTER TABLE dbo.Table_Pop ADD CONSTRAINT\r\n" +
	            "\tDF_Table_Pop_Pop_ReturnBack DEFAULT 0 FOR Pop_ReturnBack\r\n" +
            "GO\r\n" +
            "ALTER TABLE dbo.Table_Pop SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";"
            },

            {"0.0.0.3_0.0.0.4",
            "\r\n" +
            "ALTER TABLE dbo.Table_IncomingEmail ADD\r\n" +
            "\tDown_ReturnBack bit NULL\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_IncomingEmail ADD CONSTRAINT\r\n" +
            "\tDF_Table_IncomingEmail_Down_ReturnBack DEFAULT 0 FOR Down_ReturnBack\r\n" +
            ";\r\n" +
            "ALTER TABLE dbo.Table_IncomingEmail SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";\r\n"
            },

            {"0.0.0.4_0.0.0.5",
             "\r\n" +
             "ALTER TABLE dbo.Table_Subscriber ADD\r\n" +
	         "\tSubs_ReturnCount smallmoney NOT NULL CONSTRAINT DF_Table_Subscriber_Subs_ReturnCount DEFAULT 0\r\n" +
             ";\r\n" +

             "ALTER TABLE dbo.Table_Subscriber\r\n" +
	         "\tDROP CONSTRAINT DF_Table_Subscriber_Subs_DateAdded\r\n" +
             ";\r\n" +

             "ALTER TABLE dbo.Table_Subscriber ADD CONSTRAINT\r\n" +
	         "\tDF_Table_Subscriber_Subs_DateAdded DEFAULT (getdate()) FOR Subs_DateAdded\r\n" +
             ";\r\n" +

             "ALTER TABLE dbo.Table_Subscriber SET (LOCK_ESCALATION = TABLE)\r\n" +
             ";\r\n"
            },

             {"0.0.0.5_0.0.0.6",
              "\r\n" +
             "ALTER TABLE dbo.Table_IncomingEmail ADD\r\n" +
	         "\tDown_ReturnBackEmail nvarchar(254) NULL\r\n" +
             ";\r\n" +

             "ALTER TABLE dbo.Table_IncomingEmail SET (LOCK_ESCALATION = TABLE)\r\n" +
             ";\r\n"
             },

             {"0.0.0.6_0.0.0.7",
              "\r\n" +
             "ALTER TABLE dbo.Table_Subscriber ADD\r\n" +
	         "\tSubs_ReturnBackDateReceived datetime NULL\r\n" +
             ";\r\n" +

             "ALTER TABLE dbo.Table_Subscriber SET (LOCK_ESCALATION = TABLE)\r\n" +
             ";\r\n"
             },

            {"0.0.0.7_0.0.0.8",
            "\r\n" +
            "ALTER TABLE dbo.Table_Campaign\r\n" +
	        "\tDROP CONSTRAINT PK_Table_Campaign\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_Campaign ADD CONSTRAINT\r\n" +
	        "\tPK_Table_Campaign PRIMARY KEY CLUSTERED \r\n" +
	        "\t(\r\n" +
	        "\tCamp_GUID\r\n" +
	        "\t) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_Campaign SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";\r\n" +

            "\r\n" +
            "ALTER TABLE dbo.Table_CampaignGroup\r\n" +
	        "\tDROP CONSTRAINT PK_Table_CampaignGroup\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_CampaignGroup ADD CONSTRAINT\r\n" +
	        "\tPK_Table_CampaignGroup PRIMARY KEY CLUSTERED \r\n" +
	        "\t(\r\n" +
	        "\tCampG_GUID\r\n" +
	        "\t) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_CampaignGroup SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";\r\n" +
            "\r\n" +
            "\r\n" +

            "ALTER TABLE dbo.Table_File\r\n" +
	        "\tDROP CONSTRAINT PK_Table_Attachment\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_File ADD CONSTRAINT\r\n" +
	        "\tPK_Table_Attachment PRIMARY KEY CLUSTERED \r\n" +
	        "\t(\r\n" +
	        "\tFile_GUID\r\n" +
	        "\t) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "ALTER TABLE dbo.Table_File SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";\r\n" +

            "\r\n" +
            "\r\n" +
            "ALTER TABLE dbo.Table_IncomingEmail ADD CONSTRAINT\r\n" +
	        "\tPK_Table_IncomingEmail PRIMARY KEY CLUSTERED \r\n" +
	        "\t(\r\n" +
	        "\tDown_Guid\r\n" +
	        "\t) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "ALTER TABLE dbo.Table_IncomingEmail SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";\r\n" +

            "\r\n" +
            "\r\n" +
            "ALTER TABLE dbo.Table_SentMessage\r\n" +
	        "\tDROP CONSTRAINT PK_Table_SentMessage\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_SentMessage ADD CONSTRAINT\r\n" +
	        "\tPK_Table_SentMessage PRIMARY KEY CLUSTERED \r\n" +
	        "\t(\r\n" +
	        "\tSentM_GUID\r\n" +
	        "\t) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "ALTER TABLE dbo.Table_SentMessage SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";\r\n" +

            "\r\n" +
            "\r\n" +
            "ALTER TABLE dbo.Table_Subscriber\r\n" +
	        "\tDROP CONSTRAINT PK_Table_Subscriber\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_Subscriber ADD CONSTRAINT\r\n" +
	        "\tPK_Table_Subscriber PRIMARY KEY CLUSTERED \r\n" +
	        "\t(\r\n" +
	        "\tSubs_GUID\r\n" +
	        "\t) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_Subscriber SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";\r\n" +

            "\r\n" +
            "\r\n" +
            "ALTER TABLE dbo.Table_SubscriberList\r\n" +
	        "\tDROP CONSTRAINT PK_Table_SubscriberList\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_SubscriberList ADD CONSTRAINT\r\n" +
	        "\tPK_Table_SubscriberList PRIMARY KEY CLUSTERED \r\n" +
	        "\t(\r\n" +
	        "\tSubsL_GUID\r\n" +
	        "\t) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +

            "ALTER TABLE dbo.Table_SubscriberList SET (LOCK_ESCALATION = TABLE)\r\n" +
            ";\r\n" +

            "\r\n" +
            "\r\n" +
            "DROP INDEX Table_Campaign.IX_Table_Campaign_Camp_GUID\r\n" +
            ";\r\n" +

            "DROP INDEX Table_CampaignGroup.IX_Table_CampaignGroup_CampG_GUID\r\n" +
            ";\r\n" +

            "DROP INDEX Table_Computer.IX_Table_Computer_ComputerGuid\r\n" +
            ";\r\n" +

            "DROP INDEX Table_SentMessage.IX_Table_SentMessage_SentM_GUID\r\n" +
            ";\r\n" +

            "DROP INDEX Table_Setting.IX_Table_Setting_Set_GUID\r\n" +
            ";\r\n" +

            "DROP INDEX Table_Subscriber.IX_Table_Subscriber_Subs_GUID\r\n" +
            ";\r\n" +

            "DROP INDEX Table_SubscriberList.IX_Table_SubscriberList_SubsL_GUID\r\n" +
            ";\r\n" +
            "\r\n" +
            "\r\n" +

            "CREATE UNIQUE NONCLUSTERED INDEX [IX_Table_Campaign_Camp_ID] ON [dbo].[Table_Campaign] \r\n" +
            "(\r\n" +
	        "\t[Camp_ID] ASC\r\n" +
            ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "\r\n" +

            "CREATE UNIQUE NONCLUSTERED INDEX [IX_Table_CampaignGroup_CampG_ID] ON [dbo].[Table_CampaignGroup] \r\n" +
            "(\r\n" +
	        "\t[CampG_ID] ASC\r\n" +
            ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "\r\n" +

            "CREATE UNIQUE NONCLUSTERED INDEX [IX_Table_Computer_ComputerID] ON [dbo].[Table_Computer] \r\n" +
            "(\r\n" +
	        "\t[Pc_Id] ASC\r\n" +
            ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "\r\n" +

            "CREATE UNIQUE NONCLUSTERED INDEX [IX_Table_SentMessage_SentM_ID] ON [dbo].[Table_SentMessage] \r\n" +
            "(\r\n" +
	        "\t[SentM_ID] ASC\r\n" +
            ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "\r\n" +

            "CREATE UNIQUE NONCLUSTERED INDEX [IX_Table_Setting_Set_ID] ON [dbo].[Table_Setting] \r\n" +
            "(\r\n" +
	        "\t[Set_ID] ASC\r\n" +
            ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "\r\n" +

            "CREATE UNIQUE NONCLUSTERED INDEX [IX_Table_Subscriber_Subs_ID] ON [dbo].[Table_Subscriber] \r\n" +
            "(\r\n" +
	        "\t[Subs_ID] ASC\r\n" +
            ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
            ";\r\n" +
            "\r\n" +

            "CREATE UNIQUE NONCLUSTERED INDEX [IX_Table_SubscriberList_SubsL_ID] ON [dbo].[Table_SubscriberList] \r\n" +
            "(\r\n" +
	        "\t[SubsL_ID] ASC\r\n" +
            ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]\r\n" +
            ";\r\n"
            },

            {"0.0.0.8_0.0.0.9",
             "\r\n" +
            "\r\n" +
            "\r\n" +
            "ALTER TABLE dbo.Table_Pop \r\n" +
            "ALTER COLUMN Pop_Password NVARCHAR(1024);\r\n" +
            "\r\n" +
            "ALTER TABLE dbo.Table_Pop \r\n" +
            "ALTER COLUMN Pop_AuthenticationMethod NVARCHAR(20);\r\n" +
            "\r\n" +
            "ALTER TABLE dbo.Table_CampaignGroup ADD\r\n" +
	        "\tCampG_SMTP nvarchar(2048) NULL\r\n" +
            ";\r\n" +
            "ALTER TABLE dbo.Table_CampaignGroup SET (LOCK_ESCALATION = TABLE)\r\n"
            },

            {"0.0.0.9_0.0.0.10",
             "\r\n" +
             "ALTER TABLE dbo.Table_Campaign ADD\r\n" +
	         "\tCamp_PlainTextOnly bit NULL\r\n" +
             "GO\r\n" +
            "ALTER TABLE dbo.Table_Campaign ADD CONSTRAINT\r\n" +
	         "\tDF_Table_Campaign_Camp_PlainTextOnly DEFAULT 0 FOR Camp_PlainTextOnly\r\n" +
             "GO\r\n" +
             "ALTER TABLE dbo.Table_Campaign SET (LOCK_ESCALATION = TABLE)\r\n" +
            "GO\r\n"
            },

            {"0.0.0.10_0.0.0.11",
             "\r\n" +
             "ALTER TABLE dbo.Table_Subscriber ADD\r\n" +
	         "\tSubs_Salutation nvarchar(100) NULL\r\n" +
             "GO\r\n" +

             "ALTER TABLE dbo.Table_Subscriber SET (LOCK_ESCALATION = TABLE)\r\n" +
            "GO\r\n" +
            "\r\n" +
             "ALTER TABLE dbo.Table_Campaign ADD\r\n" +
	         "\tCamp_Scripts nvarchar(MAX) NULL\r\n" +
             "GO\r\n" +

             "ALTER TABLE dbo.Table_Campaign SET (LOCK_ESCALATION = TABLE)\r\n"
            },

            {"0.0.0.11_0.0.0.12",
             "\r\n" +
             "/*Do nothing - create unique index subscriber email by software*/\r\n"
            },

            {"0.0.0.12_0.0.0.13",
             "\r\n" +
             "ALTER TABLE dbo.Table_VersionDB ADD\r\n" +
	         "\t[VerDB_VersionFactory] [varchar](20) NULL\r\n" +
             "GO\r\n" +

             "ALTER TABLE dbo.Table_VersionDB SET (LOCK_ESCALATION = TABLE)\r\n" +
            "GO\r\n"
            }
        };



        private static string[,] _UpdateDb = new string[,]{
            {"0.0.0.1_0.0.0.2",
         "\r\n" +

         "CREATE INDEX TABLE_BLOCKLIST_DOMAIN ON TABLE_BLOCKLIST (BLOCK_DOMAIN);\r\n" +
         "CREATE INDEX TABLE_SENTMESSAGE_CAMP_GUID ON TABLE_SENTMESSAGE (SENTM_CAMPAIGNGUID);\r\n" +
         "CREATE INDEX TABLE_SENTMESSAGE_EMAIL ON TABLE_SENTMESSAGE (SENTM_EMAIL);\r\n" +
         "CREATE INDEX TABLE_SENTMESSAGE_SENTTYPE ON TABLE_SENTMESSAGE (SENTM_SENTTYPE);\r\n" +
         "CREATE INDEX TABLE_SUBSCRIBERBIND_LGUID ON TABLE_SUBSCRIBERBIND (SUBSB_SUBSCRIBERLIST_GUID);\r\n" +
         "CREATE INDEX TABLE_SUBSCRIBERBIND_SUBS_GUID ON TABLE_SUBSCRIBERBIND (SUBSB_SUBSCRIBER_GUID);\r\n" +
         "CREATE INDEX TABLE_UNSUBSCRIBE_EMAIL ON TABLE_UNSUBSCRIBE (UNSUB_EMAIL);\r\n" +
         "CREATE INDEX TABLE_UNSUBSCRIBE_LGUID ON TABLE_UNSUBSCRIBE (UNSUB_SUBSLGUID);\r\n" +
         "\r\n"
            },

            {"0.0.0.2_0.0.0.3",
          "\r\n" +

          "CREATE TABLE TABLE_IMPORTSET (\r\n" +
          "    IMP_GUID        VARCHAR(32) NOT NULL COLLATE UNICODE_CI,\r\n" +
          "    IMP_NAME        VARCHAR(40) COLLATE UNICODE_CI_AI,\r\n" +
          "    IMP_URI         VARCHAR(254) COLLATE UNICODE_CI,\r\n" +
          "    IMP_LOGIN       VARCHAR(120) COLLATE UNICODE_CI,\r\n" +
          "    IMP_PASSWORD    VARCHAR(32),\r\n" +
          "    IMP_ACCESSCODE  VARCHAR(32) COLLATE UNICODE_CI,\r\n" +
          "    IMP_TYPE        VARCHAR(16) COLLATE UNICODE_CI_AI,\r\n" +
          "    IMP_SETTINGS    VARCHAR(2048) COLLATE UNICODE_CI,\r\n" +
          "    IMP_SQL         VARCHAR(2048) COLLATE UNICODE_CI,\r\n" +
          "    IMP_CODEPAGE    INTEGER,\r\n" +
          "    IMP_ENCODING    VARCHAR(32) COLLATE UNICODE_CI_AI,\r\n" +
          "    IMP_SKIPROW     INTEGER,\r\n" +
          "    IMP_PARAM       VARCHAR(80) COLLATE UNICODE_CI,\r\n" +
          "    IMP_FIELDS      VARCHAR(4096) COLLATE UNICODE_CI,\r\n" +
          "    IMP_ENABLED     SMALLINT,\r\n" +
          "    IMP_ERRORBREAK  SMALLINT,\r\n" +
          "    IMP_SEPARATOR   VARCHAR(6),\r\n" +
          "    IMP_QUOTES      VARCHAR(2)\r\n" +
          ");\r\n" +
          "\r\n" +

          "\r\n" +

          "CREATE TABLE TABLE_IMPORTED (\r\n" +
          "    SIM_GUID VARCHAR(32) NOT NULL COLLATE UNICODE_CI,\r\n" +
          "    SIM_TYPE VARCHAR(3) NOT NULL,\r\n" +
          "    SIM_SUBSCRIBER VARCHAR(40) COLLATE UNICODE_CI,\r\n" +
          "    SIM_DATA VARCHAR(80) COLLATE UNICODE_CI,\r\n" +
          "    SIM_DATE TIMESTAMP NOT NULL,\r\n" +
          "    SIM_SERIEGUID VARCHAR(32) NOT NULL COLLATE UNICODE_CI);\r\n" +
          "\r\n" +

          "CREATE TABLE TABLE_DETAIL (\r\n" +
          "    DET_GUID VARCHAR(32) NOT NULL,\r\n" +
          "    DET_ORDER SMALLINT NOT NULL,\r\n" +
          "    DET_OWNER VARCHAR(32) NOT NULL,\r\n" +
          "    DET_DATA VARCHAR(512));\r\n" +
          "\r\n" +

          "ALTER TABLE TABLE_DETAIL\r\n" +
          "ADD CONSTRAINT PK_TABLE_DETAIL\r\n" +
          "PRIMARY KEY (DET_GUID,DET_ORDER);\r\n" +
          "\r\n" +

          "CREATE INDEX TABLE_DETAIL_OWNER\r\n" +
          "ON TABLE_DETAIL (DET_OWNER);\r\n" +
          "\r\n" +

          "ALTER TABLE TABLE_IMPORTSET\r\n" +
          "ADD CONSTRAINT PK_TABLE_IMPORTSET\r\n" +
          "PRIMARY KEY (IMP_GUID);\r\n" +
          "\r\n" +

          "ALTER TABLE TABLE_IMPORTED\r\n" +
          "ADD CONSTRAINT PK_TABLE_IMPORTED\r\n" +
          "PRIMARY KEY (SIM_GUID,SIM_TYPE);\r\n" +
          "\r\n" +

          "CREATE INDEX TABLE_IMPORTED_DATE\r\n" +
          "ON TABLE_IMPORTED (SIM_DATE);\r\n" +
          "\r\n" +

          "CREATE INDEX IX_TABLE_SENTMESSAGE_SUBSCRIBER\r\n" +
          "ON TABLE_SENTMESSAGE (SENTM_SUBSCRIBERGUID);\r\n" +
          "\r\n"
            },

            {"0.0.0.3_0.0.0.4",
          "\r\n" +

          "\r\n" +
          "ALTER TABLE TABLE_SUBSCRIBER ADD SUBS_CREDITCARD VARCHAR(32) CHARACTER SET UTF8 COLLATE UNICODE_CI; \r\n" +
          "ALTER TABLE TABLE_SUBSCRIBER ADD SUBS_CODE VARCHAR(32) CHARACTER SET UTF8 COLLATE UNICODE_CI;\r\n" +
          "ALTER TABLE TABLE_SUBSCRIBER ADD SUBS_CREDIT NUMERIC(12,3);\r\n" +
          "ALTER TABLE TABLE_SUBSCRIBER ADD SUBS_DISCOUNT NUMERIC(12,3);\r\n" +
          "ALTER TABLE TABLE_SUBSCRIBER ADD SUBS_NUMBER1 NUMERIC(12,3);\r\n" +
          "ALTER TABLE TABLE_SUBSCRIBER ADD SUBS_NUMBER2 NUMERIC(12,3);\r\n" +
          "\r\n" +
          "ALTER TABLE TABLE_CAMPAIGN ADD CAMP_MODE VARCHAR(2) CHARACTER SET UTF8 COLLATE UNICODE_CI;\r\n" +
          "ALTER TABLE TABLE_CAMPAIGN ADD CAMP_STATUS VARCHAR(8) CHARACTER SET UTF8 COLLATE UNICODE_CI;\r\n" +
          "\r\n"
            },

            {"0.0.0.4_0.0.0.5",
          "\r\n" +

          "\r\n" +
          "ALTER TABLE TABLE_VERSIONDB ADD VERDB_UPDATE_FROM VARCHAR(10) CHARACTER SET UTF8 COLLATE UNICODE_CI_AI;\r\n" +
          "\r\n"
            },

            {"0.0.0.5_0.0.0.6",
                "\r\n" +

                "\r\n" +
                "SET TERM ^ ;\r\n" +

                "\r\n" +
                "create or alter function f_get_guid \r\n" +
                "returns bigint\r\n" +
                "as\r\n" +
                "begin\r\n" +
                "\r\n" +
                "  return (rand() * 10000000000000000) + 10;\r\n" +
                "end\r\n" +
                "^\r\n" +
                "\r\n" +
                "SET TERM ; ^\r\n" +
                "\r\n" +


                "alter table TABLE_BLOCKLIST ADD BLOCK_GUIN BIGINT;\r\n" +
                "update TABLE_BLOCKLIST set BLOCK_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table TABLE_Campaign ADD Camp_GUIN BIGINT;\r\n" +
                "update table_campaign set Camp_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_campaigngroup ADD Campg_GUIN BIGINT;\r\n" +
                "update table_campaigngroup set Campg_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_Computer ADD PC_GUIN BIGINT;\r\n" +
                "update table_Computer set PC_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_detail ADD DET_GUIN BIGINT;\r\n" +
                "update table_detail set DET_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_file ADD file_GUIN BIGINT;\r\n" +
                "update table_file set file_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "--alter table table_imported ADD sim_GUIN BIGINT;\r\n" +
                "--update table_imported set sim_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_Importset ADD IMP_GUIN BIGINT;\r\n" +
                "update table_Importset set IMP_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_incomingemail ADD down_GUIN BIGINT;\r\n" +
                "update table_incomingemail set down_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_log ADD Log_GUIN BIGINT;\r\n" +
                "update table_log set Log_GUIN  = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_pop ADD pop_GUIN BIGINT;\r\n" +
                "update table_pop set pop_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_sentmessage ADD Sentm_GUIN BIGINT;\r\n" +
                "update table_sentmessage set Sentm_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_Setting ADD set_GUIN BIGINT;\r\n" +
                "update table_Setting set set_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_Subscriber ADD Subs_GUIN BIGINT;\r\n" +
                "update table_Subscriber set Subs_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_SubscriberList ADD SubsL_GUIN BIGINT;\r\n" +
                "update table_SubscriberList set SubsL_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_Template ADD Eml_GUIN BIGINT;\r\n" +
                "update table_Template set Eml_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_UnSubscribe ADD Unsub_GUIN BIGINT;\r\n" +
                "update table_UnSubscribe set Unsub_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_User ADD User_GUIN BIGINT;\r\n" +
                "update table_User set User_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_UserGroupAccess ADD UsGa_GUIN BIGINT;\r\n" +
                "update table_UserGroupAccess set UsGa_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_VersionDb ADD VerDb_GUIN BIGINT;\r\n" +
                "update table_VersionDb set VerDb_GUIN = 999999;\r\n" +
                "\r\n" +

                "alter table table_Word ADD Word_GUIN BIGINT;\r\n" +
                "update table_Word set Word_GUIN = f_get_guid();\r\n" +
                "\r\n" +

                "alter table table_SubscriberList ADD SUBSL_POP_GUIN BIGINT;\r\n" +
                "Update table_SubscriberList set SUBSL_POP_GUIN = (select POP_Guin\r\n" +
                "from table_POP where SUBSL_POPGUID = POP_Guid);\r\n" +
                "\r\n" +

                "alter table table_SubscriberBind ADD SUBSB_SUBSCRIBERLIST_GUIN BIGINT;\r\n" +
                "alter table table_SubscriberBind ADD SUBSB_SUBSCRIBER_GUIN BIGINT;\r\n" +
                "\r\n" +
                "Update table_SubscriberBind set SUBSB_SUBSCRIBERLIST_GUIN = (select SubsL_Guin\r\n" +
                "from table_SubscriberList where SUBSB_SUBSCRIBERLIST_GUID = SubsL_Guid);\r\n" +
                "\r\n" +
                "Update table_SubscriberBind set SUBSB_SUBSCRIBER_GUIN = (select Subs_Guin\r\n" +
                "from table_Subscriber where SUBSB_SUBSCRIBER_GUID = Subs_Guid);\r\n" +
                "\r\n" +

                "alter table table_SubscriberListBind ADD SUBSLB_CAMPAIGN_GUIN BIGINT;\r\n" +
                "alter table table_SubscriberListBind ADD SUBSLB_SUBSCRIBERLIST_GUIN BIGINT;\r\n" +
                "\r\n" +

                "Update table_SubscriberListBind set SUBSLB_SUBSCRIBERLIST_GUIN = (select SubsL_Guin\r\n" +
                "from table_SubscriberList where SUBSLB_SUBSCRIBERLIST_GUID = SubsL_Guid);\r\n" +
                "\r\n" +

                "Update table_SubscriberListBind set SUBSLB_CAMPAIGN_GUIN = (select Camp_Guin\r\n" +
                "from table_campaign where SUBSLB_CAMPAIGN_GUID = Camp_Guid);\r\n" +
                "\r\n" +

                "alter table table_Word ADD WORD_SUBSCRIBERLIST_GUIN BIGINT;\r\n" +
                "Update table_Word set WORD_SUBSCRIBERLIST_GUIN = (select SubsL_Guin\r\n" +
                "from table_SubscriberList where WORD_SUBSCRIBERLISTGUID = SUBSL_GUID );\r\n" +
                "\r\n" +

                "delete from TABLE_SubscriberBind where SUBSB_SUBSCRIBERLIST_GUIN is null or SUBSB_SUBSCRIBER_GUIN is null;\r\n" +
                "delete from table_subscriberlistbind where SUBSLB_SUBSCRIBERLIST_GUIN is null or SUBSLB_CAMPAIGN_GUIN is null;\r\n" +
                "\r\n" +
                "ALTER TABLE TABLE_BLOCKLIST ALTER BLOCK_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Campaign ALTER Camp_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_CampaignGroup ALTER CampG_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Computer ALTER Pc_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Detail ALTER Det_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_File ALTER File_GUIN SET NOT NULL;\r\n" +
                "--ALTER TABLE TABLE_Imported ALTER Sim_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_ImportSet ALTER Imp_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_incomingemail ALTER Down_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Log ALTER Log_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Pop ALTER Pop_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE table_sentmessage ALTER SentM_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Setting ALTER Set_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Subscriber ALTER Subs_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_SubscriberBind ALTER SubsB_Subscriber_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_SubscriberBind ALTER SubsB_SubscriberList_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_SubscriberList ALTER SubSL_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_SubscriberListBind ALTER SubsLB_SubscriberList_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_SubscriberListBind ALTER SubsLB_Campaign_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Template ALTER Eml_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Unsubscribe ALTER Unsub_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_User ALTER User_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_UserGroupAccess ALTER USGA_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_VersionDb ALTER Verdb_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_Word ALTER Word_GUIN SET NOT NULL;\r\n" +
                "\r\n" +
                "\r\n" +

                "ALTER TABLE TABLE_BLOCKLIST DROP CONSTRAINT PK_TABLE_BLOCKLIST;\r\n" +
                "ALTER TABLE TABLE_CAMPAIGN DROP CONSTRAINT PK_TABLE_CAMPAIGN;\r\n" +
                "ALTER TABLE TABLE_CAMPAIGNGROUP DROP CONSTRAINT PK_TABLE_CAMPAIGNGROUP;\r\n" +
                "ALTER TABLE TABLE_COMPUTER DROP CONSTRAINT PK_TABLE_COMPUTER;\r\n" +
                "ALTER TABLE TABLE_DETAIL DROP CONSTRAINT PK_TABLE_DETAIL;\r\n" +
                "ALTER TABLE TABLE_FILE DROP CONSTRAINT TABLE_FILE_PK_TABLE_ATTACHMENT;\r\n" +
                "--ALTER TABLE TABLE_IMPORTED DROP CONSTRAINT PK_TABLE_IMPORTED;\r\n" +
                "ALTER TABLE TABLE_IMPORTSET DROP CONSTRAINT PK_TABLE_IMPORTSET;\r\n" +
                "ALTER TABLE TABLE_INCOMINGEMAIL DROP CONSTRAINT PK_TABLE_INCOMINGEMAIL;\r\n" +
                "ALTER TABLE TABLE_LOG DROP CONSTRAINT TABLE_LOG_PK_TABLE_LOG;\r\n" +
                "ALTER TABLE TABLE_POP DROP CONSTRAINT TABLE_POP_PK_TABLE_POP;\r\n" +
                "ALTER TABLE TABLE_SENTMESSAGE DROP CONSTRAINT PK_TABLE_SENTMESSAGE;\r\n" +
                "ALTER TABLE TABLE_SETTING DROP CONSTRAINT TABLE_SETTING_PK_TABLE_SETTING;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBER DROP CONSTRAINT PK_TABLE_SUBSCRIBER;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERBIND DROP CONSTRAINT PK_TABLE_SUBSCRIBERBIND;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERLIST DROP CONSTRAINT PK_TABLE_SUBSCRIBERLIST;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERLISTBIND DROP CONSTRAINT PK_TABLE_SUBSCRIBERLISTBIND;\r\n" +
                "ALTER TABLE TABLE_TEMPLATE DROP CONSTRAINT PK_TABLE_TEMPLATE;\r\n" +
                "ALTER TABLE TABLE_UNSUBSCRIBE DROP CONSTRAINT PK_TABLE_UNSUBSCRIBE_1;\r\n" +
                "ALTER TABLE TABLE_USER DROP CONSTRAINT PK_TABLE_USER_LOGIN;\r\n" +
                "ALTER TABLE TABLE_USERGROUPACCESS DROP CONSTRAINT PK_TABLE_USERGROUPACCESS;\r\n" +
                "ALTER TABLE TABLE_VERSIONDB DROP CONSTRAINT PK_TABLE_VERSIONDB;\r\n" +
                "--ALTER TABLE TABLE_WORD DROP CONSTRAINT TABLE_WORD_PK_TABLE_UNSUBSCRIBE;\r\n" +
                "\r\n" +
                "\r\n" +


                "ALTER TABLE TABLE_BLOCKLIST ADD CONSTRAINT PK_TABLE_BLOCKLIST PRIMARY KEY (BLOCK_GUIN);\r\n" +
                "ALTER TABLE TABLE_CAMPAIGN ADD CONSTRAINT PK_TABLE_CAMPAIGN PRIMARY KEY (CAMP_GUIN);\r\n" +
                "ALTER TABLE TABLE_CAMPAIGNGROUP ADD CONSTRAINT PK_TABLE_CAMPAIGNGROUP PRIMARY KEY (CAMPG_GUIN);\r\n" +
                "ALTER TABLE TABLE_COMPUTER ADD CONSTRAINT PK_TABLE_COMPUTER PRIMARY KEY (PC_GUIN);\r\n" +
                "ALTER TABLE TABLE_DETAIL ADD CONSTRAINT PK_TABLE_DETAIL PRIMARY KEY (DET_GUIN,DET_ORDER);\r\n" +
                "ALTER TABLE TABLE_FILE ADD CONSTRAINT TABLE_FILE_PK_TABLE_ATTACHMENT PRIMARY KEY (FILE_GUIN);\r\n" +
                "--ALTER TABLE TABLE_IMPORTED ADD CONSTRAINT PK_TABLE_IMPORTED PRIMARY KEY (SIM_GUIN,SIM_TYPE);\r\n" +
                "ALTER TABLE TABLE_IMPORTSET ADD CONSTRAINT PK_TABLE_IMPORTSET PRIMARY KEY (IMP_GUIN);\r\n" +
                "ALTER TABLE TABLE_INCOMINGEMAIL ADD CONSTRAINT PK_TABLE_INCOMINGEMAIL PRIMARY KEY (DOWN_GUIN);\r\n" +
                "ALTER TABLE TABLE_LOG ADD CONSTRAINT TABLE_LOG_PK_TABLE_LOG PRIMARY KEY (LOG_GUIN);\r\n" +
                "ALTER TABLE TABLE_POP ADD CONSTRAINT TABLE_POP_PK_TABLE_POP PRIMARY KEY (POP_GUIN);\r\n" +
                "ALTER TABLE TABLE_SENTMESSAGE ADD CONSTRAINT PK_TABLE_SENTMESSAGE PRIMARY KEY (SENTM_GUIN);\r\n" +
                "ALTER TABLE TABLE_SETTING ADD CONSTRAINT TABLE_SETTING_PK_TABLE_SETTING PRIMARY KEY (SET_GUIN);\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBER ADD CONSTRAINT PK_TABLE_SUBSCRIBER PRIMARY KEY (SUBS_GUIN);\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERBIND ADD CONSTRAINT PK_TABLE_SUBSCRIBERBIND PRIMARY KEY (SUBSB_SUBSCRIBERLIST_GUIN,SUBSB_SUBSCRIBER_GUIN);\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERLIST ADD CONSTRAINT PK_TABLE_SUBSCRIBERLIST PRIMARY KEY (SUBSL_GUIN);\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERLISTBIND ADD CONSTRAINT PK_TABLE_SUBSCRIBERLISTBIND PRIMARY KEY (SUBSLB_SUBSCRIBERLIST_GUIN,SUBSLB_CAMPAIGN_GUIN);\r\n" +
                "ALTER TABLE TABLE_TEMPLATE ADD CONSTRAINT PK_TABLE_TEMPLATE PRIMARY KEY (EML_GUIN);\r\n" +
                "ALTER TABLE TABLE_UNSUBSCRIBE ADD CONSTRAINT PK_TABLE_UNSUBSCRIBE PRIMARY KEY (UNSUB_GUIN);\r\n" +
                "ALTER TABLE TABLE_USER ADD CONSTRAINT PK_TABLE_USER_LOGIN PRIMARY KEY (USER_GUIN);\r\n" +
                "ALTER TABLE TABLE_USERGROUPACCESS ADD CONSTRAINT PK_TABLE_USERGROUPACCESS PRIMARY KEY (USGA_GUIN);\r\n" +
                "ALTER TABLE TABLE_VERSIONDB ADD CONSTRAINT PK_TABLE_VERSIONDB PRIMARY KEY (VERDB_GUIN);\r\n" +
                "\r\n" +
                "--ALTER TABLE TABLE_CAMPAIGN DROP CONSTRAINT PK_TABLE_CAMPAIGN;\r\n" +
                "--ALTER TABLE TABLE_CAMPAIGNGROUP DROP CONSTRAINT PK_TABLE_CAMPAIGNGROUP;\r\n" +
                "----ALTER TABLE TABLE_COMPUTER DROP CONSTRAINT PK_TABLE_COMPUTER;\r\n" +
                "--ALTER TABLE TABLE_DETAIL DROP CONSTRAINT PK_TABLE_DETAIL;\r\n" +
                "--ALTER TABLE TABLE_FILE DROP CONSTRAINT TABLE_FILE_PK_TABLE_ATTACHMENT;\r\n" +
                "----ALTER TABLE TABLE_IMPORTED DROP CONSTRAINT PK_TABLE_IMPORTED;\r\n" +
                "--ALTER TABLE TABLE_IMPORTSET DROP CONSTRAINT PK_TABLE_IMPORTSET;\r\n" +
                "--ALTER TABLE TABLE_INCOMINGEMAIL DROP CONSTRAINT PK_TABLE_INCOMINGEMAIL;\r\n" +
                "--ALTER TABLE TABLE_LOG DROP CONSTRAINT TABLE_LOG_PK_TABLE_LOG;\r\n" +
                "----ALTER TABLE TABLE_POP DROP CONSTRAINT TABLE_POP_PK_TABLE_POP;\r\n" +
                "--ALTER TABLE TABLE_SENTMESSAGE DROP CONSTRAINT PK_TABLE_SENTMESSAGE;\r\n" +
                "----ALTER TABLE TABLE_SETTING DROP CONSTRAINT TABLE_SETTING_PK_TABLE_SETTING;\r\n" +
                "--ALTER TABLE TABLE_SUBSCRIBER DROP CONSTRAINT PK_TABLE_SUBSCRIBER;\r\n" +
                "--ALTER TABLE TABLE_SUBSCRIBERBIND DROP CONSTRAINT PK_TABLE_SUBSCRIBERBIND;\r\n" +
                "--ALTER TABLE TABLE_SUBSCRIBERLIST DROP CONSTRAINT PK_TABLE_SUBSCRIBERLIST;\r\n" +
                "--ALTER TABLE TABLE_SUBSCRIBERLISTBIND DROP CONSTRAINT PK_TABLE_SUBSCRIBERLISTBIND;\r\n" +
                "--ALTER TABLE TABLE_TEMPLATE DROP CONSTRAINT PK_TABLE_TEMPLATE;\r\n" +
                "--ALTER TABLE TABLE_UNSUBSCRIBE DROP CONSTRAINT PK_TABLE_UNSUBSCRIBE;\r\n" +
                "----ALTER TABLE TABLE_USER DROP CONSTRAINT PK_TABLE_USER_LOGIN;\r\n" +
                "--ALTER TABLE TABLE_USERGROUPACCESS DROP CONSTRAINT PK_TABLE_USERGROUPACCESS;\r\n" +
                "--ALTER TABLE TABLE_VERSIONDB DROP CONSTRAINT PK_TABLE_VERSIONDB;\r\n" +
                "--ALTER TABLE TABLE_WORD DROP CONSTRAINT TABLE_WORD_PK_TABLE_UNSUBSCRIBE;\r\n" +
                "\r\n" +


                "CREATE INDEX INDEX_BLOCKLIST ON TABLE_BLOCKLIST (BLOCK_GUID);\r\n" +
                "CREATE INDEX INDEX_CAMPAIGN ON TABLE_CAMPAIGN (Camp_GUID);\r\n" +
                "--CREATE INDEX INDEX_IMPORTED ON TABLE_IMPORTED (Sim_GUID);\r\n" +
                "CREATE INDEX INDEX_INCOMINGEMAIL ON TABLE_INCOMINGEMAIL (Down_GUID);\r\n" +
                "CREATE INDEX INDEX_SENTMESSAGE  ON TABLE_SENTMESSAGE  (SentM_GUID);\r\n" +
                "CREATE INDEX INDEX_SUBSCRIBER ON TABLE_SUBSCRIBER (Subs_GUID);\r\n" +
                "CREATE INDEX INDEX_SUBSCRIBERLIST ON TABLE_SUBSCRIBERLIST (SubsL_GUID);\r\n" +
                "CREATE INDEX INDEX_UNSUBSCRIBE ON TABLE_UNSUBSCRIBE (Unsub_GUID);\r\n" +
                "CREATE INDEX TABLE_SUBSCRIBERLIST_POP_GUIN ON TABLE_SUBSCRIBERLIST (SUBSL_POP_GUIN);\r\n" +
                "--CREATE INDEX TABLE_WORD_SUBJECTFORMAT ON TABLE_WORD (WORD_SUBJECTFORMAT);\r\n" +
                "CREATE INDEX TABLE_WORD_WORD_SUBSCRIBERLIST ON table_Word(WORD_SUBSCRIBERLIST_GUIN);\r\n" +
                "\r\n" +
                "--ALTER TABLE TABLE_FILE ADD FILE_CAMPAIGN_GUIN BIGINT;\r\n" +
                "\r\n" +
                "--Update TABLE_FILE set FILE_CAMPAIGN_GUIN = (select Camp_Guin\r\n" +
                "--from table_Campaign where FILE_CAMPAIGN_GUID = Camp_Guid);\r\n" +
                "\r\n" +

                "ALTER TABLE TABLE_IMPORTED ADD SIM_SUBSCRIBER_GUIN BIGINT;\r\n" +
                "\r\n" +

                "Update TABLE_IMPORTED set SIM_SUBSCRIBER_GUIN = (select Subs_Guin\r\n" +
                "from table_Subscriber where SIM_SUBSCRIBER = Subs_Guid);\r\n" +
                "\r\n" +

                "ALTER TABLE TABLE_SENTMESSAGE\r\n" +
                "    ADD SENTM_SERIE_GUIN BIGINT,\r\n" +
                "    ADD SENTM_CAMPAIGN_GUIN BIGINT,\r\n" +
                "    ADD SENTM_SUBSCRIBER_GUIN BIGINT;\r\n" +
                "\r\n" +

                "Update TABLE_SENTMESSAGE set SENTM_SUBSCRIBER_GUIN = (select Subs_Guin\r\n" +
                "from table_Subscriber where SENTM_SUBSCRIBERGUID = Subs_Guid);\r\n" +
                "\r\n" +

                "Delete from TABLE_SENTMESSAGE where SENTM_SUBSCRIBER_GUIN is null;\r\n" +
                "\r\n" +

                "Update TABLE_SENTMESSAGE set SENTM_CAMPAIGN_GUIN = (select Camp_Guin\r\n" +
                "from table_Campaign where SENTM_CAMPAIGNGUID = Camp_Guid);\r\n" +
                "\r\n" +

                "Delete from TABLE_SENTMESSAGE where SENTM_campaign_GUIN is null;\r\n" +
                "\r\n" +

                "ALTER TABLE TABLE_SENTMESSAGE ALTER SENTM_SUBSCRIBER_GUIN SET NOT NULL;\r\n" +
                "ALTER TABLE TABLE_SENTMESSAGE ALTER SENTM_CAMPAIGN_GUIN SET NOT NULL;\r\n" +
                "\r\n" +

                "DROP INDEX TABLE_SENTMESSAGE_CAMP_GUID;\r\n" +
                "DROP INDEX IX_TABLE_SENTMESSAGE_SUBSCRIBER;\r\n" +
                "\r\n" +
                "CREATE INDEX IX_TABLE_SENTMESSAGE_SUBS_GUIN ON TABLE_SENTMESSAGE (SENTM_SUBSCRIBER_GUIN);\r\n" +
                "CREATE INDEX TABLE_SENTMESSAGE_CAMP_GUID ON TABLE_SENTMESSAGE (SENTM_Campaign_GUIN);\r\n" +
                "\r\n" +


                "ALTER TABLE TABLE_SETTING\r\n" +
                "    ADD SET_USER_GUIN BIGINT,\r\n" +
                "    ADD SET_CAMPAIGN_GUIN BIGINT;\r\n" +
                "\r\n" +

                "Update TABLE_SETTING set SET_CAMPAIGN_GUIN = (select Camp_Guin\r\n" +
                "from table_Campaign where SET_CAMPAIGNGUID = Camp_Guid);\r\n" +
                "\r\n" +

                "Update TABLE_SETTING set SET_USER_GUIN = (select User_Guin\r\n" +
                "from table_User where SET_USERGUID = User_Guid);\r\n" +
                "\r\n" +

                "DROP INDEX IX_TABLE_SETTING_UNIQUE;\r\n" +
                "CREATE INDEX IX_TABLE_SETTING_UNIQUE ON TABLE_SETTING (SET_USER_GUIN, SET_CAMPAIGN_GUIN, SET_GROUPNAME, SET_NAME);\r\n" +
                "\r\n" +

                "ALTER TABLE TABLE_UNSUBSCRIBE ADD UNSUB_SUBSL_GUIN BIGINT;\r\n" +
                "Update TABLE_UNSUBSCRIBE set UNSUB_SUBSL_GUIN = (select SubsL_Guin\r\n" +
                "from TABLE_SUBSCRIBERLIST where UNSUB_SUBSLGUID = SubsL_Guid);\r\n" +
                "\r\n" +
                "DROP INDEX TABLE_UNSUBSCRIBE_LGUID;\r\n" +
                "CREATE INDEX TABLE_UNSUBSCRIBE_LGUID ON TABLE_UNSUBSCRIBE (UNSUB_SUBSL_GUIN);\r\n" +
                "DROP INDEX IX_TABLE_UNSUBSCRIBE_UNIQUE;\r\n" +
                "CREATE INDEX IX_TABLE_UNSUBSCRIBE_UNIQUE ON TABLE_UNSUBSCRIBE (UNSUB_EMAIL, UNSUB_SUBSL_GUIN);\r\n" +

                "\r\n" +

                "ALTER TABLE TABLE_USERGROUPACCESS\r\n" +
                "    ADD USGA_USER_GUIN BIGINT,\r\n" +
                "    ADD USGA_CAMPG_GUIN BIGINT;\r\n" +

                "\r\n" +

                "Update TABLE_USERGROUPACCESS set USGA_USER_GUIN = (select User_Guin\r\n" +
                "from table_User where USGA_USER_GUID = User_Guid);\r\n" +
                "\r\n" +

                "Update TABLE_USERGROUPACCESS set USGA_CAMPG_GUIN = (select Camp_Guin\r\n" +
                "from table_Campaign where USGA_CAMPG_GUID = Camp_Guid);\r\n" +
                "\r\n" +

                "DROP INDEX TABLE_USERGROUPACCESS_GUID;\r\n" +
                "CREATE INDEX TABLE_USERGROUPACCESS_GUID ON TABLE_USERGROUPACCESS (USGA_USER_GUIN, USGA_CAMPG_GUIN);\r\n" +
                "\r\n" +
                "\r\n" +

                "\r\n" +

                "DROP TABLE TABLE_DETAIL;\r\n" +
                "DROP TABLE TABLE_FILE;\r\n" +

                "\r\n" +
                "Drop INDEX INDEX_BLOCKLIST;\r\n" +
                "Drop INDEX INDEX_CAMPAIGN;\r\n" +
                "--Drop INDEX INDEX_IMPORTED;\r\n" +
                "Drop INDEX INDEX_INCOMINGEMAIL;\r\n" +
                "Drop INDEX INDEX_SENTMESSAGE;\r\n" +
                "--Drop INDEX INDEX_SUBSCRIBER;\r\n" +
                "Drop INDEX INDEX_SUBSCRIBERLIST;\r\n" +
                "Drop INDEX INDEX_UNSUBSCRIBE;\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +

                "ALTER TABLE TABLE_BLOCKLIST DROP BLOCK_GUID;\r\n" +
                "ALTER TABLE TABLE_CAMPAIGN DROP CAMP_GUID;\r\n" +
                "ALTER TABLE TABLE_CAMPAIGNGROUP DROP CAMPG_GUID;\r\n" +
                "ALTER TABLE TABLE_COMPUTER DROP PC_GUID;\r\n" +
                "--ALTER TABLE TABLE_IMPORTED DROP SIM_GUID;\r\n" +
                "ALTER TABLE TABLE_IMPORTSET DROP IMP_GUID;\r\n" +
                "ALTER TABLE TABLE_INCOMINGEMAIL DROP DOWN_GUID;\r\n" +
                "ALTER TABLE TABLE_LOG DROP LOG_GUID;\r\n" +
                "ALTER TABLE TABLE_POP DROP POP_GUID;\r\n" +
                "ALTER TABLE TABLE_SENTMESSAGE DROP SENTM_GUID;\r\n" +
                "ALTER TABLE TABLE_SETTING DROP SET_GUID;\r\n" +
                "--ALTER TABLE TABLE_SUBSCRIBER DROP SUBS_GUID;\r\n" +
                "\r\n" +
                "DROP INDEX TABLE_SUBSCRIBERBIND_LGUID;\r\n" +
                "DROP INDEX TABLE_SUBSCRIBERBIND_SUBS_GUID;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERBIND DROP SUBSB_SUBSCRIBERLIST_GUID;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERBIND DROP SUBSB_SUBSCRIBER_GUID;\r\n" +
                "CREATE INDEX TABLE_SUBSCRIBERBIND_SUBS_GUIN ON TABLE_SUBSCRIBERBIND (SUBSB_SUBSCRIBER_GUIN);\r\n" +
                "CREATE INDEX TABLE_SUBSCRIBERBIND_LGUIN ON TABLE_SUBSCRIBERBIND (SUBSB_SUBSCRIBERLIST_GUIN);\r\n" +
                "\r\n" +

                "ALTER TABLE TABLE_SUBSCRIBERLIST DROP SUBSL_GUID;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERLISTBIND DROP SUBSLB_CAMPAIGN_GUID;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERLISTBIND DROP SUBSLB_SUBSCRIBERLIST_GUID;\r\n" +
                "CREATE INDEX TABLE_SUBSCRIBERLISTBIND_CAMP ON TABLE_SUBSCRIBERLISTBIND (SUBSLB_CAMPAIGN_GUIN);\r\n" +
                "CREATE INDEX TABLE_SUBSCRIBERLISTBIND_LIST ON TABLE_SUBSCRIBERLISTBIND (SUBSLB_SUBSCRIBERLIST_GUIN);\r\n" +

                "\r\n" +

                "--DROP INDEX TABLE_UNSUBSCRIBE_LGUID;\r\n" +
                "\r\n" +
                "ALTER TABLE TABLE_TEMPLATE DROP EML_GUID;\r\n" +
                "ALTER TABLE TABLE_UNSUBSCRIBE DROP UNSUB_GUID;\r\n" +
                "ALTER TABLE TABLE_UNSUBSCRIBE DROP UNSUB_SUBSLGUID;\r\n" +
                "ALTER TABLE TABLE_USER DROP USER_GUID;\r\n" +
                "ALTER TABLE TABLE_USERGROUPACCESS DROP USGA_GUID;\r\n" +
                "ALTER TABLE TABLE_WORD DROP WORD_GUID;\r\n" +

                "alter table table_sentmessage drop SENTM_CampaignGuid;\r\n" +
                "ALTER TABLE TABLE_SUBSCRIBERLIST DROP SUBSL_POPGUID;\r\n" +

                "\r\n" +

                "ALTER TABLE TABLE_WORD ADD CONSTRAINT PK_TABLE_WORD PRIMARY KEY (WORD_GUIN);\r\n" +
                "ALTER TABLE TABLE_WORD DROP WORD_SUBSCRIBERLISTGUID;\r\n" +
                "ALTER TABLE table_sentmessage DROP SENTM_SERIESGUID;\r\n" +
                "ALTER TABLE table_SETTING DROP SET_USERGUID;\r\n" +
                "ALTER TABLE table_SETTING DROP SET_CAMPAIGNGUID;\r\n" +

                "\r\n" +
                "--CREATE INDEX TABLE_SENTMESSAGE_CAMP_EMAIL ON TABLE_SENTMESSAGE (SENTM_CAMPAIGN_GUIN,SENTM_EMAIL,SENTM_SENTTYPE);\r\n" +
                "\r\n" +
                "ALTER TABLE TABLE_SENTMESSAGE ADD SENTM_SENT SMALLINT;\r\n" +
                "\r\n" +

                "SET TERM ^ ;\r\n" +
                "\r\n" +

                "CREATE OR ALTER TRIGGER TABLE_SENTMESSAGE_VALIDATE FOR TABLE_SENTMESSAGE\r\n" +
                "ACTIVE BEFORE INSERT OR UPDATE POSITION 0\r\n" +
                "AS\r\n" +
                "begin\r\n" +
                "  new.sentm_sent = 0;\r\n" +
                "\r\n" +
                "  if ((new.sentm_senttype = 'F')\r\n" +
                "  and ((new.sentm_errormessage is null) or (Trim(new.sentm_errormessage) = ''))) then\r\n" +
                "  begin\r\n" +
                "     new.sentm_sent = 1;\r\n" +
                "  end\r\n" +
                "end\r\n" +
                "^\r\n" +
                "SET TERM ; ^\r\n" +
                "\r\n" +


                "update table_sentmessage set sentm_senttype = sentm_senttype;\r\n" +
                "\r\n" +

                "ALTER TABLE TABLE_SENTMESSAGE ALTER SENTM_SENT SET NOT NULL;\r\n" +
                "\r\n" +

                "CREATE INDEX TABLE_SENTMESSAGE_SENT ON TABLE_SENTMESSAGE (SENTM_SENT);\r\n" +
                "\r\n" +
                "--DROP INDEX TABLE_SENTMESSAGE_CAMP_EMAIL;\r\n" +
                "CREATE INDEX TABLE_SENTMESSAGE_CAMP_EMAIL ON TABLE_SENTMESSAGE (SENTM_CAMPAIGN_GUIN,SENTM_EMAIL,SENTM_SENT);\r\n" +
                "\r\n" +
                "\r\n" +

                "SET TERM ^ ;\r\n" +
                "\r\n" +

                "CREATE OR ALTER TRIGGER TABLE_SUBSCRIBER_GUIN FOR TABLE_SUBSCRIBER\r\n" +
                "ACTIVE BEFORE INSERT OR UPDATE POSITION 0\r\n" +
                "AS\r\n" +
                "begin\r\n" +
                "  if ((new.subs_guin is null) or (new.subs_guin = 0))  then\r\n" +
                "  begin\r\n" +
                "    new.subs_guin = f_get_guid();\r\n" +
                "  end\r\n" +
                "end\r\n" +
                "\r\n" +
                "^\r\n" +
                "SET TERM ; ^\r\n" +
                "\r\n" +
                "SET TERM ^ ;\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +

                "CREATE OR ALTER TRIGGER TABLE_IMPORTED_SUBS_GUIN FOR TABLE_IMPORTED\r\n" +
                "ACTIVE BEFORE INSERT OR UPDATE POSITION 0\r\n" +
                "AS\r\n" +
                "begin\r\n" +
                "  if (new.sim_subscriber_guin is null) then\r\n" +
                "  begin\r\n" +
                "    for select Subs_Guin from table_subscriber where Subs_Guid = new.sim_subscriber into new.sim_subscriber_guin\r\n" +
                "    do\r\n" +
                "    begin\r\n" +
                "     break;\r\n" +
                "    end\r\n" +
                "  end\r\n" +
                "end\r\n" +
                "^\r\n" +
                "SET TERM ; ^\r\n" +
                "\r\n" +
                "SET TERM ^ ;\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "CREATE OR ALTER TRIGGER TABLE_SENTMESSAGE_SUBS_GUID FOR TABLE_SENTMESSAGE\r\n" +
                "ACTIVE BEFORE INSERT OR UPDATE POSITION 0\r\n" +
                "AS\r\n" +
                "begin\r\n" +
                "  if (new.sentm_subscriberguid is null or (new.sentm_subscriberguid = '') ) then\r\n" +
                "  begin\r\n" +
                "   for select Subs_Guid from table_subscriber where Subs_Guin = new.sentm_subscriber_guin\r\n" +
                "   into new.sentm_subscriberguid\r\n" +
                "    do\r\n" +
                "    begin\r\n" +
                "     break;\r\n" +
                "    end\r\n" +
                "  end\r\n" +
                "end\r\n" +
                "^\r\n" +
                "SET TERM ; ^\r\n" +
                "\r\n" +
                "SET TERM ^ ;\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +

                "CREATE OR ALTER TRIGGER TABLE_VERSIONDB_GUIN FOR TABLE_VERSIONDB\r\n" +
                "ACTIVE BEFORE INSERT OR UPDATE POSITION 0\r\n" +
                "AS\r\n" +
                "begin\r\n" +
                "  if (new.verdb_guin is null) then\r\n" +
                "  begin\r\n" +
                "    new.verdb_guin = 999999;\r\n" +
                "  end\r\n" +
                "end\r\n" +
                "^\r\n" +
                "SET TERM ; ^\r\n" +
                "\r\n" +

                "CREATE INDEX TABLE_SUBSCRIBER_RETURN ON TABLE_SUBSCRIBER (SUBS_RETURNCOUNT);\r\n" +
                "--CREATE INDEX TABLE_SUBSCRIBER_RETURN ON TABLE_SUBSCRIBER (SUBS_EMAIL,SUBS_RETURNCOUNT);\r\n" +
                "\r\n" +
                "CREATE TABLE TABLE_UNDELIVERED (\r\n" +
                "    UN_ID               INTEGER NOT NULL,\r\n" +
                "    UN_SUBSCRIBER_GUIN  BIGINT NOT NULL,\r\n" +
                "    UN_ERROR_CODE       VARCHAR(16),\r\n" +
                "    UN_DATE             TIMESTAMP DEFAULT current_timestamp NOT NULL\r\n" +
                ");\r\n" +
                "\r\n" +
                "\r\n" +

                "\r\n" +
                "/******************************************************************************/\r\n" +
                "/*                                Primary keys                                */\r\n" +
                "/******************************************************************************/\r\n" +
                "\r\n" +
                "ALTER TABLE TABLE_UNDELIVERED ADD CONSTRAINT PK_TABLE_UNDELIVERED PRIMARY KEY (UN_ID);\r\n" +
                "\r\n" +
                "\r\n" +
                "/******************************************************************************/\r\n" +
                "/*                                  Indices                                   */\r\n" +
                "/******************************************************************************/\r\n" +
                "\r\n" +
                "CREATE INDEX TABLE_UNDELIVERED_DATE ON TABLE_UNDELIVERED (UN_DATE);\r\n" +
                "CREATE INDEX TABLE_UNDELIVERED_SUBSCRIBER ON TABLE_UNDELIVERED (UN_SUBSCRIBER_GUIN);\r\n" +
                "\r\n" +
                "\r\n" +

                "\r\n"
            },

            {"0.0.0.6_0.0.0.7",
             "\r\n" +

             "\r\n" +
             "SET TERM ^ ;\r\n" +

             "\r\n" +
             "CREATE OR ALTER TRIGGER TABLE_SUBSCRIBER_DELETED FOR TABLE_SUBSCRIBER\r\n" +
             "ACTIVE AFTER DELETE POSITION 0\r\n" +
             "AS\r\n" +
             "begin\r\n" +
             "  delete from table_subscriberbind where  SUBSB_SUBSCRIBER_GUIN = old.subs_guin;\r\n" +
             "end\r\n" +
             "^\r\n" +
             "SET TERM ; ^\r\n" +
             "\r\n" +

             "SET TERM ^ ;\r\n" +
             "\r\n" +
             "CREATE OR ALTER TRIGGER TABLE_SUBSCRIBERLIST_DELETED FOR TABLE_SUBSCRIBERLIST\r\n" +
             "ACTIVE AFTER DELETE POSITION 0\r\n" +
             "AS\r\n" +
             "begin\r\n" +
             "  delete from table_subscriberlistbind where SUBSLB_SUBSCRIBERLIST_GUIN = old.subsl_guin;\r\n" +
             "end\r\n" +
             "^\r\n" +
             "SET TERM ; ^\r\n" +
             "\r\n" +

             "SET TERM ^ ;\r\n" +
             "\r\n" +
             "CREATE OR ALTER TRIGGER TABLE_CAMPAIGN_DELETED FOR TABLE_CAMPAIGN\r\n" +
             "ACTIVE AFTER DELETE POSITION 0\r\n" +
             "AS\r\n" +
             "begin\r\n" +
             "  delete from TABLE_SUBSCRIBERLISTBIND where SUBSLB_CAMPAIGN_GUIN = old.camp_guin;\r\n" +
             "  delete from table_sentmessage where SENTM_CAMPAIGN_GUIN = old.camp_guin;\r\n" +
             "end\r\n" +
             "^\r\n" +
             "SET TERM ; ^\r\n" +
             "\r\n"
}


        };


        /// <summary>
        /// Return update sql statement beetweend two versions of database. Parameters are string
        /// version (example: 0.7.1.28) or null. If fromVersion is null then return script from start
        /// (from the earliest). ToVersion param cannot be null, is must specify when stop update script.
        /// </summary>
        /// <param name="fromVersion"></param>
        /// <param name="toVersion"></param>
        /// <returns></returns>
        public static string GetUpdateSql(Version fromVersion, Version toVersion)
        {
            // Stays null when no step falls inside the range, for example when fromVersion is
            // already at or above the last step. Callers must handle a null result.
            string result = null;

            //
            // Prepare database update scripts
            //
            for (int i = 0; i < UpdateDb.Length / 2; i++)
            {
                // A row whose key is missing the "_" or has an unparseable version throws here.
                // The empty catch skips that row silently, so its SQL never runs.
                try
                {
                    // UpdateDb is a two-column array, so Length / 2 is the number of steps. Only
                    // the first "_" is used as the separator.
                    int index = UpdateDb[i, 0].IndexOf("_");
                    Version versionStart = new Version(UpdateDb[i, 0].Substring(0, index));
                    Version versionEnd = new Version(UpdateDb[i, 0].Substring(index + 1));

                    if (versionStart >= fromVersion && versionEnd <= toVersion)
                    {
                        // Steps are joined with a line break. Each step must leave the ";"
                        // terminator active, as the SET TERM pairs in the steps do, or the next
                        // step breaks.
                        result += UpdateDb[i, 1] + "\r\n";
                    }
                }
                catch
                {
                    //
                    // อย่าพัง
                    //
                }
            }

            // Returns the selected steps joined in array order, or null when none matched.
            return result;
        }

    }
}
