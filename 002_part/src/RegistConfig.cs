/*
 * Holds one room's registration settings, parsed from an XML node and joined with signup servers
 * read from PlayerPrefsRW. Parse reads the shared attributes, then fills either the compete fields
 * (fees, limits, rank awards, rounds) or the non-compete money fields. Only when that succeeds
 * does it call FillSignupData. FillSignupData merges matching servers into m_dicSignupServers,
 * derives the room's opening hours and closed flag from them and shuffles m_listKeys.
 * GetRandomOpenServer then walks m_listKeys, so it relies on FillSignupData having run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class RegistConfig
{
    public int id;
    public string roomName;
    public string titleSkinName;
    /// <summary>
    /// Signup servers keyed by signup id; filled only by FillSignupData.
    /// </summary>
    public Dictionary<int,SignupServerItem> m_dicSignupServers;
    /// <summary>
    /// Keys of m_dicSignupServers in shuffled order, rebuilt by FillSignupData; GetRandomOpenServer
    /// visits servers in this order.
    /// </summary>
    public List<int> m_listKeys;
    public int iRoomTypeID;
    public int iGameID;
    public string gameclientName;
    /// <summary>
    /// True when FillSignupData found no signup server for this room type.
    /// </summary>
    public bool bClosed;

    /// <summary>
    /// Hours; FillSignupData sets these to the earliest start and the longest duration among the
    /// room's servers.
    /// </summary>
    public int open_start_time;
	public int open_during_time;

    public bool is_compete;

    public List<RankItem> m_listRank;

    public List<CircleItem> m_listCircle;

    public int registerFee;
	public AWARD_TYPE registerFeeType;
    public int extra_yb;
    public int tableFee;
    public int playerLimit;
    public int playerLimitUp;
    public int iBaseExp;
    public int player_level_low;
    public int player_level_up;

    /// <summary>
    /// Set once any rank item carries a positive second award whose type parsed.
    /// </summary>
    public bool prize_two_money;

    public int room_limit_money;
    public AWARD_TYPE room_limit_money_type;

    public int room_table_money;
    public AWARD_TYPE room_table_money_type;

    /// <summary>
    /// Keyed by the XML element name of each attribute child; Dictionary.Add throws on a repeated
    /// name.
    /// </summary>
    public Dictionary<string, UnCompeteAttributes> m_dicAttributes;

    public class RankItem
    {
        public int maxRank;
        public int minRank;
        public int exp;
        public int award;
        public AWARD_TYPE award_type;
        public int award2;
        public AWARD_TYPE award_type2;

        /// <summary>
        /// First match wins: when both types are equal, the first amount is returned. A second type
        /// that was never set stays at value 0 (AT_YUANBAO), so a query for that type can return
        /// award2.
        /// </summary>
        public int GetAwardCount(AWARD_TYPE tp)
        {
            if ( tp == award_type )
                return award;
            else if ( tp == award_type2 )
                return award2;

            return 0;
        }
    }

    public class UnCompeteAttributes
    {
        public string attribName;
        public int attribValue;
		public AWARD_TYPE attribType;
    }

    public class CircleItem
    {
        public int circle;
        public int prePerson;
        public int nextPerson;
        public bool bFinal = false;
    }

    public class SignupServerItem
    {
        public int roomtype_id;
        public int signup_id;
        public string ip;
        public int port;
        public int start_time;
        public int during_time;
    }

    /// <summary>
    /// Aliases share the numeric values of the first four members, so for example TYPE_MONEY and
    /// AT_GOLD, or LONGZHU and AT_DIAMOND, compare equal.
    /// </summary>
    public enum AWARD_TYPE
    {
        AT_YUANBAO = 0,
        AT_GOLD = 1,
		AT_DIAMOND = 2,
		AT_TASKPOINT = 3,
		// the same types as the dialogs name them
		TYPE_YB = AT_YUANBAO, TYPE_MONEY = AT_GOLD, TYPE_MD = AT_DIAMOND, TYPE_MATCHPOINT = AT_TASKPOINT,
		RAT_GOLD = AT_YUANBAO, RAT_EXP = AT_GOLD, RAT_MEDAL = AT_DIAMOND, LONGZHU = AT_DIAMOND,

    }

    /// <summary>
    /// Defaults before parsing describe a closed competition room; Parse and FillSignupData replace
    /// the hour and closed values.
    /// </summary>
    public RegistConfig()
    {
        roomName = "";
        titleSkinName = "";
        gameclientName = "";
        m_listRank = new List<RankItem>();
        m_listCircle = new List<CircleItem>();
        m_dicSignupServers = new Dictionary<int,SignupServerItem>();
        m_listKeys = new List<int>();
        open_start_time = 24;
        open_during_time = 0;
        
        player_level_low = 0;
        player_level_up = 0;
        bClosed = true;
        prize_two_money = false;
        is_compete = true;
        extra_yb = 0;

        m_dicAttributes = new Dictionary<string, UnCompeteAttributes>();
    }

    public bool IsCompete()
    {
        return is_compete;
    }

    public int GetStartHour()
    {
        return open_start_time;
    }

    public int GetEndHour()
    {
        // Can exceed 24, since open_during_time is only clamped to 0..24; for example, start 20
        // with duration 8 gives 28.
        return (open_start_time + open_during_time );
    }

    public SignupServerItem GetSignupServerByID( int id )
    {
        // Returns null for an unknown signup id instead of throwing.
        if ( !m_dicSignupServers.ContainsKey( id ) )
            return null;
        return m_dicSignupServers[id];
    }

    /// <summary>
    /// Walks m_listKeys and treats each server as open or closed at hour tm_hour, counting open
    /// ones in cpos. The server returned depends on comparing index with that count, and null comes
    /// back when the list runs out. The dictionary lookup assumes m_listKeys matches its keys,
    /// which FillSignupData keeps true.
    /// </summary>
    public SignupServerItem GetRandomOpenServer( int tm_hour, int index )
    {
        List<int> servers = m_listKeys;
        UnityEngine.Random.seed = DateTime.Now.Millisecond;

        int cpos = 0;
        for ( int i = 0; i < servers.Count; i++ )
        {
            SignupServerItem ss = m_dicSignupServers[servers[i]];

            // Local flag, separate from the field bClosed.
            bool bClosed = false;
            // Window inside one day: start 8 with duration 10 is open for hours 8 to 17.
            if ( (ss.start_time + ss.during_time ) < 24 )
            {
                if ( tm_hour < ss.start_time || tm_hour >= ( ss.start_time + ss.during_time) )
                {
                    bClosed = true;
                }
            }
            else
            {
                // Window past midnight: start 20 with duration 8 wraps to end hour 4, so hours 4
                // to 19 are closed and hours 20 to 3 are open.
                if ( tm_hour < ss.start_time && tm_hour >= (ss.start_time+ss.during_time) % 24 )
                {
                    bClosed = true;
                }
            }

            if ( !bClosed )
            {
                if ( index < cpos )
                    return ss;
                ++cpos;
            }
        }

        return null;
    }

    #region 盲羹
    /// <summary>
    /// Returns null when roomtype_id, clientName, id or titleSkinName cannot be read, or when the
    /// branch parser fails. A missing or invalid compete attribute counts as true, and an
    /// unreadable extra_yb as 0.
    /// </summary>
    public static RegistConfig Parse( XmlNode node )
    {
        RegistConfig config = new RegistConfig();

        XmlElement element = (XmlElement)node;
        
        config.roomName = element.GetAttribute( "roomName" );
        if ( !int.TryParse( element.GetAttribute( "roomtype_id" ), out config.iRoomTypeID ) )
            return null;

		if (!bool.TryParse(element.GetAttribute("compete"), out config.is_compete))
			config.is_compete = true;

        config.gameclientName = element.GetAttribute("clientName");
        // GetAttribute yields an empty string for a missing attribute, so the empty check is what
        // rejects it.
        if (config.gameclientName == null || config.gameclientName == "")
            return null;

        if ( !MyXmlParser.GetChildInnerText<int>( node, "id", ref config.id ) )
            return null;

        if ( !MyXmlParser.GetChildInnerText<string>(node, "titleSkinName", ref config.titleSkinName ) )
            return null;

		if ( !MyXmlParser.GetChildInnerText<int>( node, "extra_yb", ref config.extra_yb ) )
			config.extra_yb = 0;

        bool bParse = true;
        if (config.is_compete)
        {
            bParse = _parseCompete(ref element, ref config);
        }
        else
        {
            bParse = _parseUnCompete(ref element, ref config);
        }

        if (bParse)
        {
			// Server merging runs only after a successful parse, so a rejected node never reads
			// PlayerPrefsRW.
			config.FillSignupData();

            return config;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Every required field throws on failure, and the single catch logs the message and returns
    /// false, leaving config partly filled; Parse discards it in that case. Both money types and
    /// every attribute type are required here.
    /// </summary>
    private static bool _parseUnCompete( ref XmlElement element, ref RegistConfig config )
    {
        try
        {
            if ( !MyXmlParser.GetChildInnerText<int>( element, "room_limit_money", ref config.room_limit_money ) )
                throw ( new Exception( "can not parse room_limit_money." ) );

            // n is reused for each type value, read as an integer and cast to AWARD_TYPE.
            int n = 0;
            if ( !MyXmlParser.GetChildInnerText<int>( element, "room_limit_money_type", ref n ) )
                throw ( new Exception( "can not parse room_limit_money_type." ) );
            config.room_limit_money_type = (AWARD_TYPE)n;

            if ( !MyXmlParser.GetChildInnerText<int>( element, "room_table_money", ref config.room_table_money ) )
                throw ( new Exception( "can not parse room_table_money." ) );

            if ( !MyXmlParser.GetChildInnerText<int>( element, "room_table_money_type", ref n ) )
                throw ( new Exception( "can not parse room_table_money_type." ) );
            config.room_table_money_type = (AWARD_TYPE)n;

            XmlElement element_attribute = (XmlElement)element.SelectSingleNode( "attributes" );
            if ( element_attribute == null )
                throw ( new Exception( "can not find node 'attributes'" ) );

            foreach ( XmlNode ele in element_attribute.ChildNodes )
            {
				if ( ele.NodeType == XmlNodeType.Comment)
                    continue;

                UnCompeteAttributes attribut = new UnCompeteAttributes();
                attribut.attribName = ele.Name;
                // The value is looked up on the parent by the child's name, and the type is read
                // from the child's own type attribute. A repeated name makes Add throw, which the
                // catch turns into false.
                if ( !MyXmlParser.GetChildInnerText<int>( element_attribute, attribut.attribName, ref attribut.attribValue ) )
                {
                    throw ( new Exception( "can not parse " + attribut ) );
                }


                if ( !MyXmlParser.GetNodeAttribeValue<int>( ele, "type", ref n ) )
                {
                    throw ( new Exception( "can not parse " + attribut ) );
                }
                attribut.attribType = (AWARD_TYPE)n;

                config.m_dicAttributes.Add( attribut.attribName, attribut );
            }
        }
        catch ( Exception ex)
        {
            Logger.Log("_parseUnCompete: "+ex.Message);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads the compete branch. baseExp, registerFee, playerLimit, playerLimitUp, level_low,
    /// level_up and the rank and circle lists are required, and the method returns false when any
    /// of them cannot be read. registerFeeType defaults to AT_GOLD and tableFee to 0.
    /// </summary>
    private static bool _parseCompete( ref XmlElement element, ref RegistConfig config )
    {
        if ( !int.TryParse( element.GetAttribute("baseExp"), out config.iBaseExp ) )
            return false;


        if ( !MyXmlParser.GetChildInnerText<int>( element, "registerFee", ref config.registerFee ) )
            return false;

        int r_type = -1;
        if ( !MyXmlParser.GetChildInnerText<int>( element, "registerFeeType", ref r_type ) )
            r_type = (int)AWARD_TYPE.AT_GOLD;
		config.registerFeeType = (RegistConfig.AWARD_TYPE)r_type;

        if ( !MyXmlParser.GetChildInnerText<int>( element, "tableFee", ref config.tableFee ) )
            config.tableFee = 0;

        if ( !MyXmlParser.GetChildInnerText<int>( element, "playerLimit", ref config.playerLimit ) )
            return false;

        if ( !MyXmlParser.GetChildInnerText<int>( element, "playerLimitUp", ref config.playerLimitUp ) )
            return false;

        if ( !MyXmlParser.GetChildInnerText<int>( element, "level_low", ref config.player_level_low ) )
            return false;

        if ( !MyXmlParser.GetChildInnerText<int>( element, "level_up", ref config.player_level_up ) )
            return false;

        XmlElement element_rank = (XmlElement)element.SelectSingleNode( "rank" );
        if ( element_rank == null )
            return false;
        for ( int i = 0; i < element_rank.ChildNodes.Count; i++ )
        {
            XmlElement element_rank_item = (XmlElement)element_rank.ChildNodes[i];
            RankItem rank = new RankItem();

            if ( !int.TryParse( element_rank_item.GetAttribute( "maxRank" ), out rank.maxRank ) )
                return false;
            if ( !int.TryParse( element_rank_item.GetAttribute( "minRank" ), out rank.minRank ) )
                return false;
            if ( !int.TryParse( element_rank_item.GetAttribute( "exp" ), out rank.exp ) )
                return false;
            if ( !int.TryParse( element_rank_item.GetAttribute( "award" ), out rank.award ) )
                return false;
            int award_type = 0;
            if ( !int.TryParse( element_rank_item.GetAttribute( "award_type" ), out award_type ) )
                return false;

            if ( !int.TryParse( element_rank_item.GetAttribute( "award2" ), out rank.award2 ) )
                rank.award2 = 0;
            int award_type2 = 0;
            // The second award type is stored only when it parses and award2 is positive;
            // otherwise award_type2 keeps its default 0 while award2 may still hold an amount.
            if ( int.TryParse( element_rank_item.GetAttribute( "award_type2" ), out award_type2 ) )
            {
                if ( rank.award2 > 0 )
                {
                    config.prize_two_money = true;
                    rank.award_type2 = (AWARD_TYPE)award_type2;
                }
            }

            rank.award_type = (AWARD_TYPE)award_type;
        
            // Rejects an item that pays two positive amounts in the same currency, for example
            // award 100 and award2 50 both of type 1; the whole parse then fails.
            if ( rank.award_type == rank.award_type2 && rank.award > 0 && rank.award2 > 0 )
                return false;

            config.m_listRank.Add( rank );
        }

        XmlElement element_circle = (XmlElement)element.SelectSingleNode( "circle" );
        if (element_circle == null)
            return false;
        for ( int i = 0; i < element_circle.ChildNodes.Count; i++ )
        {
            XmlElement element_circle_item = (XmlElement)element_circle.ChildNodes[i];
            CircleItem circle = new CircleItem();

            if ( !int.TryParse( element_circle_item.GetAttribute( "circle" ), out circle.circle ) )
                return false;
            if ( !int.TryParse( element_circle_item.GetAttribute( "prePerson" ), out circle.prePerson ) )
                return false;
            if ( !int.TryParse( element_circle_item.GetAttribute( "nextPerson" ), out circle.nextPerson ) )
                return false;

            // A missing or invalid final attribute means the round is not final.
            if ( !bool.TryParse( element_circle_item.GetAttribute( "final" ), out circle.bFinal ) )
                circle.bFinal = false;
					
            config.m_listCircle.Add( circle );
        }

        // Attributes are optional here. When present, each child is read as in _parseUnCompete,
        // but a parse failure or repeated name throws out of this method rather than returning
        // false, since no catch surrounds it.
        XmlElement element_attribute = (XmlElement)element.SelectSingleNode( "attributes" );
        if ( element_attribute != null )
        {
            foreach ( XmlNode ele in element_attribute.ChildNodes )
            {
                int n = 0;
				if ( ele.NodeType == XmlNodeType.Comment)
                    continue;

                UnCompeteAttributes attribut = new UnCompeteAttributes();
                attribut.attribName = ele.Name;
                if ( !MyXmlParser.GetChildInnerText<int>( element_attribute, attribut.attribName, ref attribut.attribValue ) )
                {
                    throw ( new Exception( "can not parse " + attribut ) );
                }


                if ( !MyXmlParser.GetNodeAttribeValue<int>( ele, "type", ref n ) )
                {
                    throw ( new Exception( "can not parse " + attribut ) );
                }
                attribut.attribType = (AWARD_TYPE)n;

                config.m_dicAttributes.Add( attribut.attribName, attribut );
            }
        }

        return true;
    }
    
	/// <summary>
	/// Reads every stored signup item from PlayerPrefsRW and keeps those whose room id equals
	/// iRoomTypeID, keyed by signup id. An existing entry with the same id is updated in place, and
	/// entries from earlier calls are not removed. A failed read logs and stops the loop, keeping
	/// what was merged so far.
	/// </summary>
	public void FillSignupData()
	{
        int count = PlayerPrefsRW.GetSignupServerCount();

        for (int i = 0; i < count; ++i)
        {
            int gid = 0;
            int sup = 0;
            int rid = 0;
            int port = 0;
            uint ip = 0;
            int startTime = 0;
            int duringTime = 0;
            if (!PlayerPrefsRW.GetSignupItem(i, ref gid, ref rid, ref sup, ref ip, ref port, ref startTime, ref duringTime))
            {
				Logger.LogError("break when i=" + i + " and roomid=" + rid + " iRoomTypeID=" + this.iRoomTypeID);
                break;
            }

			if(rid == this.iRoomTypeID)
			{
                SignupServerItem ss;


                if ( m_dicSignupServers.ContainsKey( sup ) )
                {
                    ss = m_dicSignupServers[sup];
                }
                else
                    ss = new SignupServerItem();
                ss.signup_id = sup;
				ss.roomtype_id = rid;
				ss.port = port;
				ss.during_time = duringTime;
                ss.start_time = startTime;
                uint v1 = ip & 0xFF000000;
                v1 = v1 >> 24;

				uint v2 = ip & 0xFF0000;
                v2 = v2 >> 16;

				uint v3 = ip & 0xFF00;
                v3 = v3 >> 8;
				
				uint v4 = ip & 0xFF;
				
				ss.ip = v4+"."+v3+"."+v2+"."+v1;
				
				// iGameID ends up holding the game id of the last matching item.
				this.iGameID = gid;
				
				Logger.Log("add: rid="+ss.roomtype_id + " gid="+gid);
                if ( !m_dicSignupServers.ContainsKey( sup ) )
                {
                    m_dicSignupServers.Add( sup, ss );
                }
                else
                    m_dicSignupServers[sup] = ss;
            } 
        } 

		// These start values are chosen so that any real start hour is lower and any real duration
		// is higher. With no servers they stay out of range and are reset to 0 by the clamps
		// below.
		this.open_start_time = 25;
		this.open_during_time = -1;

		List<int> keys = new List<int>(m_dicSignupServers.Keys);
		
		if (keys.Count > 0)
		{
			
			this.bClosed = false;
		}
		else
		{
			this.bClosed = true;
		}

		for (int j = 0; j < keys.Count; j++)
		{
			if (m_dicSignupServers[keys[j]].start_time < this.open_start_time)
			this.open_start_time = m_dicSignupServers[keys[j]].start_time;
		}

		// The earliest start hour must lie in 0..23, otherwise 0 is used.
		if (this.open_start_time < 0 || this.open_start_time > 23)
		this.open_start_time = 0;
		
		for (int j = 0; j < keys.Count; j++)
		{
			if (m_dicSignupServers[keys[j]].during_time > this.open_during_time)
			this.open_during_time = m_dicSignupServers[keys[j]].during_time;
		}
		
		m_listKeys = new List<int>( m_dicSignupServers.Keys );
		UnityEngine.Random.seed = DateTime.Now.Millisecond;

		// Performs Count/2 random swaps, skipping picks where both indices match; for example, 5
		// keys give at most 2 swaps, and fewer than 2 keys give none.
		for ( int i = 0; i < m_listKeys.Count/2; i++ )
		{
			int n1 = UnityEngine.Random.Range( 0, m_listKeys.Count );
			int n2 = UnityEngine.Random.Range( 0, m_listKeys.Count );

			if (n1 == n2)
				continue;

			int t = m_listKeys[n1];
			m_listKeys[n1] = m_listKeys[n2];
			m_listKeys[n2] = t;
		}

		// The longest duration must lie in 0..24 hours, otherwise 0 is used.
		if (this.open_during_time > 24 || this.open_during_time < 0)
		this.open_during_time = 0;
	}
    #endregion
}
