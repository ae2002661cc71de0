/*
 * Decodes one packed binary blob into the static Table dictionaries, one table after another, in a
 * fixed order with a fixed row count per table. Load_TableDB takes either caller-supplied bytes or
 * the bundled TextAsset resource and wraps them in a BinaryReader. For each table it allocates a
 * fresh dictionary keyed by the row's Num field, fills it row by row, and stores it on Table.
 * There is no per-table header or length, so the reader position carried from one table into the
 * next is the only link between them. The producer of the blob must therefore emit exactly the
 * same sequence of tables, row counts, fields and field types.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Singleton holding only scratch state for the load; the parsed results live on the static Table
/// class, not on this instance.
/// </summary>
public class Table_Load : Singleton<Table_Load>
{
	/// <summary>
	/// Reader over the whole blob for one call of Load_TableDB; replaced on each call and closed at
	/// the end of it.
	/// </summary>
	private BinaryReader m_TableDataBinary;
	/// <summary>
	/// Assigned only when the bundled resource is loaded; left as it was when bytes are supplied.
	/// </summary>
	private TextAsset m_Textasset;

	/// <summary>
	/// Scratch rows, one field per table. Each iteration assigns a new instance before filling it,
	/// so every dictionary entry is its own object. After loading, each field still points at the
	/// last row read for its table.
	/// </summary>
	private PR row_PR;
	private Multilingual row_Multilingual;
	private Oasis_Tab row_Oasis_Tab;
	private Oasis_Up row_Oasis_Up;
	private Seed_Up row_Seed_Up;
	private Quest_Tab row_Quest_Tab;
	private Quest_Up row_Quest_Up;
	private Quest_All row_Quest_All;
	private Explore row_Explore;
	private Artifact row_Artifact;
	private Artifact_Bonus row_Artifact_Bonus;
	private ShopHeart row_ShopHeart;
	private ShopGem row_ShopGem;
	private Achieve row_Achieve;
	private Music_Lv row_Music_Lv;
	private BGM row_BGM;
	private MusicCode row_MusicCode;
	private Dialog row_Dialog;
	private Dialog_Ad row_Dialog_Ad;
	private Tutorial row_Tutorial;
	private Land row_Land;
	/// <summary>
	/// Scratch row for Data_Oasis_Up1, which uses the same Oasis_Up type and field layout as
	/// Data_Oasis_Up.
	/// </summary>
	private Oasis_Up row_Oasis_Up1;
	private Animal row_Animal;
	private Daily_Reward row_Daily_Reward;
	private Fortune row_Fortune;
	private Notice row_Notice;
	private Daily_Mission row_Daily_Mission;
	private Guide_Mission row_Guide_Mission;

	/// <summary>
	/// Reads every table from bytes when given, else from the TableDB resource. Supplied bytes
	/// always trigger a full reload that replaces every Table dictionary with a new one, even if
	/// tables are already loaded; the resource path loads at most once.
	/// </summary>
	public void Load_TableDB(string setLanugage, byte[] bytes = null)
	{
		MemoryStream ms;

		if (bytes != null)
			ms = new MemoryStream(bytes);
		else
		{
			// Data_PR is the first table assigned below, so a non-null value marks the resource as
			// already loaded and this path returns without reading anything.
			if (Table.Data_PR != null) return;
			// Resources.Load with an as-cast yields null if the asset is missing or is not a
			// TextAsset, and reading .bytes on the next line would then throw
			// NullReferenceException.
			m_Textasset = Resources.Load("TableDB") as TextAsset;
			ms = new MemoryStream(m_Textasset.bytes);
		}

		// BinaryReader reads Int32 and Single as 4 little-endian bytes each, and strings as a
		// 7-bit encoded byte length followed by UTF-8 bytes; every Read call below advances the
		// one shared position.
		m_TableDataBinary = new BinaryReader(ms);

		// Capacity equals the loop count, so the dictionary never grows while filling. Example: a
		// PR row with Key "abc" and Value "xy" takes 4 + (1 + 3) + (1 + 2) = 11 bytes.
		Table.Data_PR = new Dictionary<int, PR>(3);
		for (int i = 0; i < 3; i++)
		{
			row_PR = new PR();
			row_PR.Num	= m_TableDataBinary.ReadInt32();
			row_PR.Key	= m_TableDataBinary.ReadString();
			row_PR.Value	= m_TableDataBinary.ReadString();
			// Dictionary.Add throws ArgumentException if two rows share a Num, and a stream
			// shorter than the expected rows throws EndOfStreamException. Either one stops the
			// load with the later tables unread; this holds for every table below.
			Table.Data_PR.Add(row_PR.Num, row_PR);
		}

		Table.Data_Multilingual = new Dictionary<int, Multilingual>(1086);
		for (int i = 0; i < 1086; i++)
		{
			row_Multilingual = new Multilingual();
			row_Multilingual.Num	= m_TableDataBinary.ReadInt32();
			// The fifteen language columns are read in this exact order. Because all of them are
			// strings, swapping two reads would file every row's text under the wrong language
			// without raising any error.
			row_Multilingual.KR	= m_TableDataBinary.ReadString();
			row_Multilingual.US	= m_TableDataBinary.ReadString();
			row_Multilingual.JP	= m_TableDataBinary.ReadString();
			row_Multilingual.CN	= m_TableDataBinary.ReadString();
			row_Multilingual.TW	= m_TableDataBinary.ReadString();
			row_Multilingual.DE	= m_TableDataBinary.ReadString();
			row_Multilingual.RU	= m_TableDataBinary.ReadString();
			row_Multilingual.ES	= m_TableDataBinary.ReadString();
			row_Multilingual.IT	= m_TableDataBinary.ReadString();
			row_Multilingual.id	= m_TableDataBinary.ReadString();
			row_Multilingual.th	= m_TableDataBinary.ReadString();
			row_Multilingual.PT	= m_TableDataBinary.ReadString();
			row_Multilingual.FR	= m_TableDataBinary.ReadString();
			row_Multilingual.TR	= m_TableDataBinary.ReadString();
			row_Multilingual.VN	= m_TableDataBinary.ReadString();
			// Keyed by Num, so lookups need the row's Num value, not the loop index; the two match
			// only if the blob stores them that way.
			Table.Data_Multilingual.Add(row_Multilingual.Num, row_Multilingual);
		}

		// Each Oasis_Tab row is sixteen Int32 values (64 bytes) plus the IconName string. Example:
		// a 5-character ASCII IconName makes a row 64 + 1 + 5 = 70 bytes.
		Table.Data_Oasis_Tab = new Dictionary<int, Oasis_Tab>(6);
		for (int i = 0; i < 6; i++)
		{
			row_Oasis_Tab = new Oasis_Tab();
			row_Oasis_Tab.Num	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.IconName	= m_TableDataBinary.ReadString();
			row_Oasis_Tab.Info	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.Info2	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.TapPerH	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.SecPerH	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.InitValue	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.HeartIncrease	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.MaxLv	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.CostH	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.CostG	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.CostIncrease	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.BuyCost	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.CoolTime	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.Oasis_Level	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.RunTime	= m_TableDataBinary.ReadInt32();
			row_Oasis_Tab.More_Info	= m_TableDataBinary.ReadInt32();
			Table.Data_Oasis_Tab.Add(row_Oasis_Tab.Num, row_Oasis_Tab);
		}

		// Oasis_Up rows end with a string, so their byte size varies with GroupName. This table
		// has 201 rows, while Data_Oasis_Up1 later reads 160 rows of the same shape.
		Table.Data_Oasis_Up = new Dictionary<int, Oasis_Up>(201);
		for (int i = 0; i < 201; i++)
		{
			row_Oasis_Up = new Oasis_Up();
			row_Oasis_Up.Num	= m_TableDataBinary.ReadInt32();
			row_Oasis_Up.OasisLv	= m_TableDataBinary.ReadInt32();
			row_Oasis_Up.Type	= m_TableDataBinary.ReadInt32();
			row_Oasis_Up.Increase	= m_TableDataBinary.ReadInt32();
			row_Oasis_Up.GroupName	= m_TableDataBinary.ReadString();
			Table.Data_Oasis_Up.Add(row_Oasis_Up.Num, row_Oasis_Up);
		}

		// Seed_Up rows are four Int32 values, a fixed 16 bytes, so the 200 rows take exactly 3200
		// bytes.
		Table.Data_Seed_Up = new Dictionary<int, Seed_Up>(200);
		for (int i = 0; i < 200; i++)
		{
			row_Seed_Up = new Seed_Up();
			row_Seed_Up.Num	= m_TableDataBinary.ReadInt32();
			row_Seed_Up.SeedLv	= m_TableDataBinary.ReadInt32();
			row_Seed_Up.Type	= m_TableDataBinary.ReadInt32();
			row_Seed_Up.Increase	= m_TableDataBinary.ReadInt32();
			Table.Data_Seed_Up.Add(row_Seed_Up.Num, row_Seed_Up);
		}

		// Quest_Tab mixes types: InitValue, HeartIncrease, Cost and Auto_Heart are read as strings
		// and Time as a Single. The blob must store each of these fields with exactly these types.
		Table.Data_Quest_Tab = new Dictionary<int, Quest_Tab>(10);
		for (int i = 0; i < 10; i++)
		{
			row_Quest_Tab = new Quest_Tab();
			row_Quest_Tab.Num	= m_TableDataBinary.ReadInt32();
			row_Quest_Tab.IconName	= m_TableDataBinary.ReadString();
			row_Quest_Tab.Info	= m_TableDataBinary.ReadInt32();
			row_Quest_Tab.InitValue	= m_TableDataBinary.ReadString();
			row_Quest_Tab.HeartIncrease	= m_TableDataBinary.ReadString();
			// ReadSingle consumes 4 bytes as an IEEE 754 float. Reading the same bytes as Int32
			// would give a different value and no error, and the read position would stay aligned.
			row_Quest_Tab.Time	= m_TableDataBinary.ReadSingle();
			row_Quest_Tab.Cost	= m_TableDataBinary.ReadString();
			row_Quest_Tab.CostIncrease	= m_TableDataBinary.ReadInt32();
			row_Quest_Tab.Auto_Heart	= m_TableDataBinary.ReadString();
			row_Quest_Tab.Auto_Gem	= m_TableDataBinary.ReadInt32();
			row_Quest_Tab.More_Info	= m_TableDataBinary.ReadInt32();
			Table.Data_Quest_Tab.Add(row_Quest_Tab.Num, row_Quest_Tab);
		}

		// Quest_Up and Quest_All share a five-Int32 layout of 20 bytes per row, so Quest_Up takes
		// 4000 bytes and Quest_All 2000; only their row counts differ.
		Table.Data_Quest_Up = new Dictionary<int, Quest_Up>(200);
		for (int i = 0; i < 200; i++)
		{
			row_Quest_Up = new Quest_Up();
			row_Quest_Up.Num	= m_TableDataBinary.ReadInt32();
			row_Quest_Up.QuestLv	= m_TableDataBinary.ReadInt32();
			row_Quest_Up.Type	= m_TableDataBinary.ReadInt32();
			row_Quest_Up.SpeedUp	= m_TableDataBinary.ReadInt32();
			row_Quest_Up.HeartUp	= m_TableDataBinary.ReadInt32();
			Table.Data_Quest_Up.Add(row_Quest_Up.Num, row_Quest_Up);
		}

		Table.Data_Quest_All = new Dictionary<int, Quest_All>(100);
		for (int i = 0; i < 100; i++)
		{
			row_Quest_All = new Quest_All();
			row_Quest_All.Num	= m_TableDataBinary.ReadInt32();
			row_Quest_All.QuestAllLv	= m_TableDataBinary.ReadInt32();
			row_Quest_All.Type	= m_TableDataBinary.ReadInt32();
			row_Quest_All.SpeedUp	= m_TableDataBinary.ReadInt32();
			row_Quest_All.HeartUp	= m_TableDataBinary.ReadInt32();
			Table.Data_Quest_All.Add(row_Quest_All.Num, row_Quest_All);
		}

		// Explore reads InitValue as a string between IconName and twelve Int32 fields, so the
		// InitValue slot cannot be an Int32 in the blob.
		Table.Data_Explore = new Dictionary<int, Explore>(4);
		for (int i = 0; i < 4; i++)
		{
			row_Explore = new Explore();
			row_Explore.Num	= m_TableDataBinary.ReadInt32();
			row_Explore.IconName	= m_TableDataBinary.ReadString();
			row_Explore.InitValue	= m_TableDataBinary.ReadString();
			row_Explore.HeartIncrease	= m_TableDataBinary.ReadInt32();
			row_Explore.RewardHeart	= m_TableDataBinary.ReadInt32();
			row_Explore.RewardGem	= m_TableDataBinary.ReadInt32();
			row_Explore.RunTime	= m_TableDataBinary.ReadInt32();
			row_Explore.CoolTime	= m_TableDataBinary.ReadInt32();
			row_Explore.ResetGem	= m_TableDataBinary.ReadInt32();
			row_Explore.UnlockType	= m_TableDataBinary.ReadInt32();
			row_Explore.UnlockLv	= m_TableDataBinary.ReadInt32();
			row_Explore.Option	= m_TableDataBinary.ReadInt32();
			row_Explore.Info	= m_TableDataBinary.ReadInt32();
			row_Explore.SubInfo	= m_TableDataBinary.ReadInt32();
			Table.Data_Explore.Add(row_Explore.Num, row_Explore);
		}

		Table.Data_Artifact = new Dictionary<int, Artifact>(20);
		for (int i = 0; i < 20; i++)
		{
			row_Artifact = new Artifact();
			row_Artifact.Num	= m_TableDataBinary.ReadInt32();
			row_Artifact.IconName	= m_TableDataBinary.ReadString();
			row_Artifact.Info	= m_TableDataBinary.ReadInt32();
			row_Artifact.Info2	= m_TableDataBinary.ReadInt32();
			// InitValue and Increase are Single here, unlike the Int32 Increase fields of the
			// Oasis_Up and Seed_Up tables.
			row_Artifact.InitValue	= m_TableDataBinary.ReadSingle();
			row_Artifact.Increase	= m_TableDataBinary.ReadSingle();
			row_Artifact.MaxLv	= m_TableDataBinary.ReadInt32();
			row_Artifact.Cost	= m_TableDataBinary.ReadInt32();
			row_Artifact.CostIncrease	= m_TableDataBinary.ReadInt32();
			row_Artifact.BuyCost	= m_TableDataBinary.ReadInt32();
			row_Artifact.UnlockType	= m_TableDataBinary.ReadInt32();
			row_Artifact.UnlockInfo	= m_TableDataBinary.ReadInt32();
			row_Artifact.UnlockInfo2	= m_TableDataBinary.ReadInt32();
			row_Artifact.Type	= m_TableDataBinary.ReadInt32();
			Table.Data_Artifact.Add(row_Artifact.Num, row_Artifact);
		}

		// Artifact_Bonus reads 300 rows of Int32, Int32, string; the ArtifactBonus text is stored
		// as read, without parsing.
		Table.Data_Artifact_Bonus = new Dictionary<int, Artifact_Bonus>(300);
		for (int i = 0; i < 300; i++)
		{
			row_Artifact_Bonus = new Artifact_Bonus();
			row_Artifact_Bonus.Num	= m_TableDataBinary.ReadInt32();
			row_Artifact_Bonus.ArtifactTotalLv	= m_TableDataBinary.ReadInt32();
			row_Artifact_Bonus.ArtifactBonus	= m_TableDataBinary.ReadString();
			Table.Data_Artifact_Bonus.Add(row_Artifact_Bonus.Num, row_Artifact_Bonus);
		}

		Table.Data_ShopHeart = new Dictionary<int, ShopHeart>(7);
		for (int i = 0; i < 7; i++)
		{
			row_ShopHeart = new ShopHeart();
			row_ShopHeart.Num	= m_TableDataBinary.ReadInt32();
			row_ShopHeart.IconName	= m_TableDataBinary.ReadString();
			row_ShopHeart.Info	= m_TableDataBinary.ReadInt32();
			row_ShopHeart.Type	= m_TableDataBinary.ReadInt32();
			row_ShopHeart.BuyCost	= m_TableDataBinary.ReadInt32();
			row_ShopHeart.Option	= m_TableDataBinary.ReadInt32();
			row_ShopHeart.Priority	= m_TableDataBinary.ReadInt32();
			Table.Data_ShopHeart.Add(row_ShopHeart.Num, row_ShopHeart);
		}

		Table.Data_ShopGem = new Dictionary<int, ShopGem>(22);
		for (int i = 0; i < 22; i++)
		{
			row_ShopGem = new ShopGem();
			row_ShopGem.Num	= m_TableDataBinary.ReadInt32();
			row_ShopGem.IconName	= m_TableDataBinary.ReadString();
			row_ShopGem.Info	= m_TableDataBinary.ReadInt32();
			row_ShopGem.GetGem	= m_TableDataBinary.ReadInt32();
			row_ShopGem.Piece	= m_TableDataBinary.ReadInt32();
			row_ShopGem.RewardType	= m_TableDataBinary.ReadInt32();
			row_ShopGem.RewardValue	= m_TableDataBinary.ReadInt32();
			// BuyCost is a Single in ShopGem but an Int32 in ShopHeart, Artifact and Oasis_Tab.
			row_ShopGem.BuyCost	= m_TableDataBinary.ReadSingle();
			row_ShopGem.ConsumType	= m_TableDataBinary.ReadInt32();
			// ProductId and ProductIdIOS are two separate strings per row, read in that order,
			// followed by TagIcon and Use, which are also strings.
			row_ShopGem.ProductId	= m_TableDataBinary.ReadString();
			row_ShopGem.ProductIdIOS	= m_TableDataBinary.ReadString();
			row_ShopGem.TagIcon	= m_TableDataBinary.ReadString();
			row_ShopGem.Use	= m_TableDataBinary.ReadString();
			row_ShopGem.Priority	= m_TableDataBinary.ReadInt32();
			Table.Data_ShopGem.Add(row_ShopGem.Num, row_ShopGem);
		}

		Table.Data_Achieve = new Dictionary<int, Achieve>(50);
		for (int i = 0; i < 50; i++)
		{
			row_Achieve = new Achieve();
			row_Achieve.Num	= m_TableDataBinary.ReadInt32();
			row_Achieve.IconName	= m_TableDataBinary.ReadString();
			row_Achieve.Info	= m_TableDataBinary.ReadInt32();
			row_Achieve.Info2	= m_TableDataBinary.ReadInt32();
			row_Achieve.Value	= m_TableDataBinary.ReadInt32();
			row_Achieve.RewardGem	= m_TableDataBinary.ReadInt32();
			Table.Data_Achieve.Add(row_Achieve.Num, row_Achieve);
		}

		Table.Data_Music_Lv = new Dictionary<int, Music_Lv>(6);
		for (int i = 0; i < 6; i++)
		{
			row_Music_Lv = new Music_Lv();
			row_Music_Lv.Num	= m_TableDataBinary.ReadInt32();
			row_Music_Lv.OasisLv	= m_TableDataBinary.ReadInt32();
			row_Music_Lv.Type	= m_TableDataBinary.ReadInt32();
			Table.Data_Music_Lv.Add(row_Music_Lv.Num, row_Music_Lv);
		}

		Table.Data_BGM = new Dictionary<int, BGM>(10);
		for (int i = 0; i < 10; i++)
		{
			row_BGM = new BGM();
			row_BGM.Num	= m_TableDataBinary.ReadInt32();
			row_BGM.FileName	= m_TableDataBinary.ReadString();
			row_BGM.Title	= m_TableDataBinary.ReadString();
			// A BGM row is read as Int32, string, string, Int32, Int32, string, so DayType and
			// WeatherType sit between the two groups of strings.
			row_BGM.DayType    = m_TableDataBinary.ReadInt32();
			row_BGM.WeatherType    = m_TableDataBinary.ReadInt32();
			row_BGM.Lang    = m_TableDataBinary.ReadString();
			Table.Data_BGM.Add(row_BGM.Num, row_BGM);
		}

		// MusicCode reads 185 short rows of Int32, string, Int32.
		Table.Data_MusicCode = new Dictionary<int, MusicCode>(185);
		for (int i = 0; i < 185; i++)
		{
			row_MusicCode = new MusicCode();
			row_MusicCode.Num	= m_TableDataBinary.ReadInt32();
			row_MusicCode.Code	= m_TableDataBinary.ReadString();
			row_MusicCode.Type	= m_TableDataBinary.ReadInt32();
			Table.Data_MusicCode.Add(row_MusicCode.Num, row_MusicCode);
		}

		// Dialog and Dialog_Ad rows are two Int32 values, 8 bytes each: 229 × 8 = 1832 bytes here
		// and 12 × 8 = 96 bytes for Dialog_Ad.
		Table.Data_Dialog = new Dictionary<int, Dialog>(229);
		for (int i = 0; i < 229; i++)
		{
			row_Dialog = new Dialog();
			row_Dialog.Num	= m_TableDataBinary.ReadInt32();
			row_Dialog.Info	= m_TableDataBinary.ReadInt32();
			Table.Data_Dialog.Add(row_Dialog.Num, row_Dialog);
		}

		Table.Data_Dialog_Ad = new Dictionary<int, Dialog_Ad>(12);
		for (int i = 0; i < 12; i++)
		{
			row_Dialog_Ad = new Dialog_Ad();
			row_Dialog_Ad.Num	= m_TableDataBinary.ReadInt32();
			row_Dialog_Ad.Info	= m_TableDataBinary.ReadInt32();
			Table.Data_Dialog_Ad.Add(row_Dialog_Ad.Num, row_Dialog_Ad);
		}

		// Tutorial rows are thirteen Int32 values followed by focus_obj as a string.
		// progress_value_str is read as an Int32.
		Table.Data_Tutorial = new Dictionary<int, Tutorial>(20);
		for (int i = 0; i < 20; i++)
		{
			row_Tutorial = new Tutorial();
			row_Tutorial.Num	= m_TableDataBinary.ReadInt32();
			row_Tutorial.next_num	= m_TableDataBinary.ReadInt32();
			row_Tutorial.open_trigger1	= m_TableDataBinary.ReadInt32();
			row_Tutorial.open_trigger2	= m_TableDataBinary.ReadInt32();
			row_Tutorial.open_value1	= m_TableDataBinary.ReadInt32();
			row_Tutorial.open_value2	= m_TableDataBinary.ReadInt32();
			row_Tutorial.progress_trigger	= m_TableDataBinary.ReadInt32();
			row_Tutorial.progress_value	= m_TableDataBinary.ReadInt32();
			row_Tutorial.progress_visible	= m_TableDataBinary.ReadInt32();
			row_Tutorial.progress_sub_value	= m_TableDataBinary.ReadInt32();
			row_Tutorial.progress_value_str	= m_TableDataBinary.ReadInt32();
			row_Tutorial.Reward_Type	= m_TableDataBinary.ReadInt32();
			row_Tutorial.Reward_Value	= m_TableDataBinary.ReadInt32();
			row_Tutorial.focus_obj	= m_TableDataBinary.ReadString();
			Table.Data_Tutorial.Add(row_Tutorial.Num, row_Tutorial);
		}

		Table.Data_Land = new Dictionary<int, Land>(4);
		for (int i = 0; i < 4; i++)
		{
			row_Land = new Land();
			row_Land.Num	= m_TableDataBinary.ReadInt32();
			row_Land.IconName	= m_TableDataBinary.ReadString();
			row_Land.Price	= m_TableDataBinary.ReadInt32();
			row_Land.PriceType	= m_TableDataBinary.ReadInt32();
			row_Land.PreFix	= m_TableDataBinary.ReadString();
			row_Land.Priority	= m_TableDataBinary.ReadInt32();
			row_Land.Service	= m_TableDataBinary.ReadInt32();
			row_Land.Event	= m_TableDataBinary.ReadInt32();
			row_Land.UpTable	= m_TableDataBinary.ReadInt32();
			Table.Data_Land.Add(row_Land.Num, row_Land);
		}

		// This table reads its own rows into a separate dictionary, and nothing here relates its
		// keys to those of Data_Oasis_Up, so the same Num may appear in both.
		Table.Data_Oasis_Up1 = new Dictionary<int, Oasis_Up>(160);
		for (int i = 0; i < 160; i++)
		{
			row_Oasis_Up1 = new Oasis_Up();
			row_Oasis_Up1.Num	= m_TableDataBinary.ReadInt32();
			row_Oasis_Up1.OasisLv	= m_TableDataBinary.ReadInt32();
			row_Oasis_Up1.Type	= m_TableDataBinary.ReadInt32();
			row_Oasis_Up1.Increase	= m_TableDataBinary.ReadInt32();
			row_Oasis_Up1.GroupName	= m_TableDataBinary.ReadString();
			Table.Data_Oasis_Up1.Add(row_Oasis_Up1.Num, row_Oasis_Up1);
		}

		// In Animal, Price is read as a string while PriceType is an Int32 and Scale is a Single;
		// prefabs and Icon close each row as strings.
		Table.Data_Animal = new Dictionary<int, Animal>(48);
		for (int i = 0; i < 48; i++)
		{
			row_Animal = new Animal();
			row_Animal.Num	= m_TableDataBinary.ReadInt32();
			row_Animal.TypeID	= m_TableDataBinary.ReadInt32();
			row_Animal.GroupID	= m_TableDataBinary.ReadInt32();
			row_Animal.SortOrder	= m_TableDataBinary.ReadInt32();
			row_Animal.PriceType	= m_TableDataBinary.ReadInt32();
			row_Animal.Price	= m_TableDataBinary.ReadString();
			row_Animal.open_trigger1	= m_TableDataBinary.ReadInt32();
			row_Animal.open_value1	= m_TableDataBinary.ReadInt32();
			row_Animal.open_trigger2	= m_TableDataBinary.ReadInt32();
			row_Animal.open_value2	= m_TableDataBinary.ReadInt32();
			row_Animal.hint_str_id	= m_TableDataBinary.ReadInt32();
			row_Animal.open_str_id	= m_TableDataBinary.ReadInt32();
			row_Animal.Effect_Value	= m_TableDataBinary.ReadInt32();
			row_Animal.Scale	= m_TableDataBinary.ReadSingle();
			row_Animal.prefabs	= m_TableDataBinary.ReadString();
			row_Animal.Icon	= m_TableDataBinary.ReadString();
			Table.Data_Animal.Add(row_Animal.Num, row_Animal);
		}

		// Daily_Reward rows pair each Int32 reward type with a string reward value. They then hold
		// three icon strings, followed by StartDate, EndDate and Icon, which are all stored as
		// read, with no parsing.
		Table.Data_Daily_Reward = new Dictionary<int, Daily_Reward>(26);
		for (int i = 0; i < 26; i++)
		{
			row_Daily_Reward = new Daily_Reward();
			row_Daily_Reward.Num	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.TitleID	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.GroupID	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.LoopType	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.complete_trigger1	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.complete_value1	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.RewardType1	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.RewardValue1	= m_TableDataBinary.ReadString();
			row_Daily_Reward.RewardType2	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.RewardValue2	= m_TableDataBinary.ReadString();
			row_Daily_Reward.RewardType3	= m_TableDataBinary.ReadInt32();
			row_Daily_Reward.RewardValue3	= m_TableDataBinary.ReadString();
			row_Daily_Reward.RewardIcon1	= m_TableDataBinary.ReadString();
			row_Daily_Reward.RewardIcon2	= m_TableDataBinary.ReadString();
			row_Daily_Reward.RewardIcon3	= m_TableDataBinary.ReadString();
			row_Daily_Reward.StartDate	= m_TableDataBinary.ReadString();
			row_Daily_Reward.EndDate	= m_TableDataBinary.ReadString();
			row_Daily_Reward.Icon	= m_TableDataBinary.ReadString();
			Table.Data_Daily_Reward.Add(row_Daily_Reward.Num, row_Daily_Reward);
		}

		// Fortune has a single row, which still goes through the same loop shape as every other
		// table.
		Table.Data_Fortune = new Dictionary<int, Fortune>(1);
		for (int i = 0; i < 1; i++)
		{
			row_Fortune = new Fortune();
			row_Fortune.Num	= m_TableDataBinary.ReadInt32();
			row_Fortune.StrID	= m_TableDataBinary.ReadInt32();
			row_Fortune.TypeID	= m_TableDataBinary.ReadInt32();
			row_Fortune.StartID	= m_TableDataBinary.ReadInt32();
			row_Fortune.EndID	= m_TableDataBinary.ReadInt32();
			Table.Data_Fortune.Add(row_Fortune.Num, row_Fortune);
		}

		// In Notice, OKBtnValue, Lang, StartDate, EndDate and Prefab are strings stored without
		// parsing; the other fields are Int32.
		Table.Data_Notice = new Dictionary<int, Notice>(5);
		for (int i = 0; i < 5; i++)
		{
			row_Notice = new Notice();
			row_Notice.Num	= m_TableDataBinary.ReadInt32();
			row_Notice.TabBtnID	= m_TableDataBinary.ReadInt32();
			row_Notice.OKBtnID	= m_TableDataBinary.ReadInt32();
			row_Notice.OKBtnAction	= m_TableDataBinary.ReadInt32();
			row_Notice.OKBtnValue	= m_TableDataBinary.ReadString();
			row_Notice.Priority	= m_TableDataBinary.ReadInt32();
			row_Notice.AutoPopup	= m_TableDataBinary.ReadInt32();
			row_Notice.EventType	= m_TableDataBinary.ReadInt32();
			row_Notice.Lang	= m_TableDataBinary.ReadString();
			row_Notice.StartDate	= m_TableDataBinary.ReadString();
			row_Notice.EndDate	= m_TableDataBinary.ReadString();
			row_Notice.Prefab	= m_TableDataBinary.ReadString();
			Table.Data_Notice.Add(row_Notice.Num, row_Notice);
		}

		// Daily_Mission and Guide_Mission rows are all Int32: ten values (40 bytes) and nine
		// values (36 bytes), giving 1680 bytes for 42 rows and 5760 bytes for 160 rows.
		Table.Data_Daily_Mission = new Dictionary<int, Daily_Mission>(42);
		for (int i = 0; i < 42; i++)
		{
			row_Daily_Mission = new Daily_Mission();
			row_Daily_Mission.Num	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.StrID	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.GroupID	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.InfoStrID	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.Level	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.open_value	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.RewardType	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.RewardGem	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.TypeID	= m_TableDataBinary.ReadInt32();
			row_Daily_Mission.Service	= m_TableDataBinary.ReadInt32();
			Table.Data_Daily_Mission.Add(row_Daily_Mission.Num, row_Daily_Mission);
		}

		Table.Data_Guide_Mission = new Dictionary<int, Guide_Mission>(160);
		for (int i = 0; i < 160; i++)
		{
			row_Guide_Mission = new Guide_Mission();
			row_Guide_Mission.Num	= m_TableDataBinary.ReadInt32();
			row_Guide_Mission.StrID	= m_TableDataBinary.ReadInt32();
			row_Guide_Mission.GroupID	= m_TableDataBinary.ReadInt32();
			row_Guide_Mission.SortOrder	= m_TableDataBinary.ReadInt32();
			row_Guide_Mission.open_value	= m_TableDataBinary.ReadInt32();
			row_Guide_Mission.RewardType	= m_TableDataBinary.ReadInt32();
			row_Guide_Mission.RewardGem	= m_TableDataBinary.ReadInt32();
			row_Guide_Mission.TypeID	= m_TableDataBinary.ReadInt32();
			row_Guide_Mission.Service	= m_TableDataBinary.ReadInt32();
			Table.Data_Guide_Mission.Add(row_Guide_Mission.Num, row_Guide_Mission);
		}

		// Close also disposes the MemoryStream underneath. Any bytes left after the last table are
		// ignored, so trailing data is not detected.
		m_TableDataBinary.Close();
	}
}
