using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using iCore;

/// <summary>
/// Holds the parsed poker configuration; each section field stays null unless its element appears
/// under the root, and a repeated section replaces the earlier one.
/// </summary>
public class ConfigurationData : Singleton<ConfigurationData>
{
	[Serializable]
	public class PokerConfiguration
	{
		public ConfigurationData.Apps apps;

		public ConfigurationData.Urls urls;

		public ConfigurationData.Servers servers;

		public ConfigurationData.Money money;

		public ConfigurationData.Speeds speeds;

		public ConfigurationData.Bets bets;

		public ConfigurationData.Levels levels;

		public ConfigurationData.Gifts gifts;

		public ConfigurationData.Feeds feeds;

		public ConfigurationData.XP xp;

		public ConfigurationData.VIP vip;

		public ConfigurationData.Promos promos;
	}

	[Serializable]
	public class Promos
	{
		[Serializable]
		public class Promo
		{
			public string id = string.Empty;

			public string text = string.Empty;

			public string link = string.Empty;

			public string pic = string.Empty;

			public string type = string.Empty;

			public string width = string.Empty;

			public string height = string.Empty;
		}

		public List<ConfigurationData.Promos.Promo> promos = new List<ConfigurationData.Promos.Promo>();

		public Promos()
		{
		}

		/// <summary>
		/// One Promo per child element; attributes are matched by exact, case-sensitive name,
		/// unknown ones are ignored, and missing ones keep their empty-string default.
		/// </summary>
		public Promos(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.Promos.Promo promo = new ConfigurationData.Promos.Promo();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					// Name.ToString() never returns null here, so this check always passes.
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "id"))
						{
							if (!(a == "text"))
							{
								if (!(a == "link"))
								{
									if (!(a == "pic"))
									{
										if (!(a == "type"))
										{
											if (!(a == "width"))
											{
												if (a == "height")
												{
													promo.height = current2.Value;
												}
											}
											else
											{
												promo.width = current2.Value;
											}
										}
										else
										{
											promo.type = current2.Value;
										}
									}
									else
									{
										promo.pic = current2.Value;
									}
								}
								else
								{
									promo.link = current2.Value;
								}
							}
							else
							{
								promo.text = current2.Value;
							}
						}
						else
						{
							promo.id = current2.Value;
						}
					}
				}
				this.promos.Add(promo);
			}
		}
	}

	[Serializable]
	public class Apps
	{
		[Serializable]
		public class App
		{
			public string network = string.Empty;

			public string id = string.Empty;

			public string link = string.Empty;

			public string scope = string.Empty;

			public string page_id = string.Empty;

			public string page_url = string.Empty;

			public string invite = string.Empty;
		}

		public List<ConfigurationData.Apps.App> apps = new List<ConfigurationData.Apps.App>();

		public Apps()
		{
		}

		public Apps(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.Apps.App app = new ConfigurationData.Apps.App();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "network"))
						{
							if (!(a == "id"))
							{
								if (!(a == "link"))
								{
									if (!(a == "scope"))
									{
										if (!(a == "page_id"))
										{
											if (!(a == "page_url"))
											{
												if (a == "invite")
												{
													app.invite = current2.Value;
												}
											}
											else
											{
												app.page_url = current2.Value;
											}
										}
										else
										{
											app.page_id = current2.Value;
										}
									}
									else
									{
										app.scope = current2.Value;
									}
								}
								else
								{
									app.link = current2.Value;
								}
							}
							else
							{
								app.id = current2.Value;
							}
						}
						else
						{
							app.network = current2.Value;
						}
					}
				}
				this.apps.Add(app);
			}
		}
	}

	[Serializable]
	public class Urls
	{
		[Serializable]
		public class Url
		{
			public string type = string.Empty;

			public string path = string.Empty;
		}

		public List<ConfigurationData.Urls.Url> urls = new List<ConfigurationData.Urls.Url>();

		public Urls()
		{
		}

		public Urls(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.Urls.Url url = new ConfigurationData.Urls.Url();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "type"))
						{
							if (a == "path")
							{
								url.path = current2.Value;
							}
						}
						else
						{
							url.type = current2.Value;
						}
					}
				}
				this.urls.Add(url);
			}
		}
	}

	[Serializable]
	public class Servers
	{
		[Serializable]
		public class Server
		{
			public int id;

			public int secure;

			public int active;

			/// <summary>
			/// Unlike the other strings this has no default, so it stays null when the attribute is
			/// absent.
			/// </summary>
			public string ports;

			public int special;

			public string name = string.Empty;

			public string host = string.Empty;

			public string sports = string.Empty;
		}

		public List<ConfigurationData.Servers.Server> servers = new List<ConfigurationData.Servers.Server>();

		public Servers()
		{
		}

		/// <summary>
		/// Numeric attributes go through Convert.ToInt32, so a non-numeric value throws
		/// FormatException and aborts the load. An empty "id", "ports" or "special" also throws,
		/// but empty "secure", "active" and "name" are skipped and keep their defaults.
		/// </summary>
		public Servers(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.Servers.Server server = new ConfigurationData.Servers.Server();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "id"))
						{
							if (!(a == "name"))
							{
								if (!(a == "secure"))
								{
									if (!(a == "active"))
									{
										if (!(a == "host"))
										{
											if (!(a == "ports"))
											{
												if (!(a == "sports"))
												{
													if (a == "special")
													{
														server.special = Convert.ToInt32(current2.Value);
													}
												}
												else
												{
													server.sports = current2.Value;
												}
											}
											else
											{
												server.ports = current2.Value;
											}
										}
										else
										{
											server.host = current2.Value;
										}
									}
									else if (!string.IsNullOrEmpty(current2.Value))
									{
										server.active = Convert.ToInt32(current2.Value);
									}
								}
								else if (!string.IsNullOrEmpty(current2.Value))
								{
									server.secure = Convert.ToInt32(current2.Value);
								}
							}
							else if (!string.IsNullOrEmpty(current2.Value))
							{
								server.name = current2.Value;
							}
						}
						else
						{
							server.id = Convert.ToInt32(current2.Value);
						}
					}
				}
				this.servers.Add(server);
			}
		}
	}

	[Serializable]
	public class Money
	{
		public string postfixes = string.Empty;

		public int zeros;

		public int digits;

		public Money()
		{
		}

		/// <summary>
		/// Reads attributes of the "money" element itself rather than its children; missing numbers
		/// stay 0.
		/// </summary>
		public Money(XElement _element)
		{
			foreach (XAttribute current in _element.Attributes())
			{
				string a;
				if ((a = current.Name.ToString()) != null)
				{
					if (!(a == "postfixes"))
					{
						if (!(a == "zeros"))
						{
							if (a == "digits")
							{
								this.digits = Convert.ToInt32(current.Value);
							}
						}
						else
						{
							this.zeros = Convert.ToInt32(current.Value);
						}
					}
					else
					{
						this.postfixes = current.Value;
					}
				}
			}
		}
	}

	[Serializable]
	public class Speeds
	{
		[Serializable]
		public class Speed
		{
			public string name = string.Empty;

			public int value;
		}

		public List<ConfigurationData.Speeds.Speed> speeds = new List<ConfigurationData.Speeds.Speed>();

		public Speeds()
		{
		}

		public Speeds(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.Speeds.Speed speed = new ConfigurationData.Speeds.Speed();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "name"))
						{
							if (a == "value")
							{
								speed.value = Convert.ToInt32(current2.Value);
							}
						}
						else
						{
							speed.name = current2.Value;
						}
					}
				}
				this.speeds.Add(speed);
			}
		}
	}

	[Serializable]
	public class Bets
	{
		[Serializable]
		public class Bet
		{
			public decimal value;
		}

		public decimal buyInMin;

		public decimal buyInMax;

		public string text = string.Empty;

		public List<ConfigurationData.Bets.Bet> bets = new List<ConfigurationData.Bets.Bet>();

		public Bets()
		{
		}

		/// <summary>
		/// Attributes of the "bets" element give the buy-in limits and text; each child element
		/// gives one bet. The XML writes decimals with a dot, so Convert.ToDecimal parses with the
		/// invariant culture, whatever the device locale.
		/// </summary>
		public Bets(XElement _element)
		{
			foreach (XAttribute current in _element.Attributes())
			{
				string a;
				if ((a = current.Name.ToString()) != null)
				{
					if (!(a == "buyInMin"))
					{
						if (!(a == "buyInMax"))
						{
							// The attribute name includes the leading double underscore.
							if (a == "__text")
							{
								this.text = current.Value;
							}
						}
						else
						{
							this.buyInMax = Convert.ToDecimal(current.Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
					else
					{
						this.buyInMin = Convert.ToDecimal(current.Value, System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			}
			foreach (XElement current2 in _element.Elements())
			{
				ConfigurationData.Bets.Bet bet = new ConfigurationData.Bets.Bet();
				foreach (XAttribute current3 in current2.Attributes())
				{
					string a2;
					if ((a2 = current3.Name.ToString()) != null)
					{
						if (a2 == "value")
						{
							bet.value = Convert.ToDecimal(current3.Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
				}
				// A child with no "value" attribute still adds a bet of 0.
				this.bets.Add(bet);
			}
		}
	}

	[Serializable]
	public class Levels
	{
		[Serializable]
		public class Level
		{
			public int id;

			public int xp;

			public int maxBet;

			public string name = string.Empty;
		}

		public List<ConfigurationData.Levels.Level> levels = new List<ConfigurationData.Levels.Level>();

		public Levels()
		{
		}

		/// <summary>
		/// Levels are kept in document order; nothing here sorts them by id or xp.
		/// </summary>
		public Levels(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.Levels.Level level = new ConfigurationData.Levels.Level();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "id"))
						{
							if (!(a == "xp"))
							{
								if (!(a == "maxBet"))
								{
									if (a == "name")
									{
										level.name = current2.Value;
									}
								}
								else
								{
									level.maxBet = Convert.ToInt32(current2.Value);
								}
							}
							else
							{
								level.xp = Convert.ToInt32(current2.Value);
							}
						}
						else
						{
							level.id = Convert.ToInt32(current2.Value);
						}
					}
				}
				this.levels.Add(level);
			}
		}
	}

	[Serializable]
	public class Gifts
	{
		[Serializable]
		public class Gift
		{
			public int id;

			public string name = string.Empty;

			public string pic = string.Empty;

			public string category = string.Empty;
		}

		public List<ConfigurationData.Gifts.Gift> gifts = new List<ConfigurationData.Gifts.Gift>();

		public Gifts()
		{
		}

		public Gifts(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.Gifts.Gift gift = new ConfigurationData.Gifts.Gift();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "id"))
						{
							if (!(a == "name"))
							{
								if (!(a == "pic"))
								{
									if (a == "category")
									{
										gift.category = current2.Value;
									}
								}
								else
								{
									gift.pic = current2.Value;
								}
							}
							else
							{
								gift.name = current2.Value;
							}
						}
						else
						{
							gift.id = Convert.ToInt32(current2.Value);
						}
					}
				}
				this.gifts.Add(gift);
			}
		}
	}

	[Serializable]
	public class Feeds
	{
		/// <summary>
		/// Built only by the XML constructor; with no parameterless constructor, feeds stays null
		/// when the document has no "feeds" section.
		/// </summary>
		public Dictionary<string, string> feeds = new Dictionary<string, string>();

		public Feeds(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				string text = string.Empty;
				string text2 = string.Empty;
				int num = 0;
				foreach (XAttribute current2 in current.Attributes())
				{
					// Feeds are read by attribute position, not name: the first attribute is the
					// key and the second the value, and any further attributes are ignored.
					// Swapping attribute order in the XML swaps key and value.
					if (num == 0)
					{
						text = current2.Value.ToString();
					}
					else if (num == 1)
					{
						text2 = current2.Value.ToString();
					}
					num++;
				}
				// Entries missing either part are skipped. A repeated key makes Dictionary.Add
				// throw and stops the whole load.
				if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2))
				{
					this.feeds.Add(text, text2);
				}
			}
		}
	}

	[Serializable]
	public class XP
	{
		[Serializable]
		public class XpData
		{
			public string code;

			public string xp;

			public string vipXp;

			public string description;
		}

		public List<ConfigurationData.XP.XpData> dataList = new List<ConfigurationData.XP.XpData>();

		public XP()
		{
		}

		/// <summary>
		/// All values are kept as strings, so no parse errors occur here; absent attributes stay
		/// null, not empty.
		/// </summary>
		public XP(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.XP.XpData xpData = new ConfigurationData.XP.XpData();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "code"))
						{
							if (!(a == "xp"))
							{
								// The XML uses the snake_case name "vip_xp" for the vipXp field.
								if (!(a == "vip_xp"))
								{
									if (a == "description")
									{
										xpData.description = current2.Value;
									}
								}
								else
								{
									xpData.vipXp = current2.Value;
								}
							}
							else
							{
								xpData.xp = current2.Value;
							}
						}
						else
						{
							xpData.code = current2.Value;
						}
					}
				}
				this.dataList.Add(xpData);
			}
		}
	}

	[Serializable]
	public class VIP
	{
		[Serializable]
		public class VipData
		{
			public string id;

			public string name;

			public string description;

			public string pic;

			public decimal bonus;

			public decimal bonus_extra;

			public decimal chips_extra;
		}

		public List<ConfigurationData.VIP.VipData> dataList = new List<ConfigurationData.VIP.VipData>();

		public VIP()
		{
		}

		/// <summary>
		/// decimal.Parse uses the invariant culture, as the XML writes decimals with a dot, and
		/// throws on empty or malformed values; absent numeric attributes stay 0 and absent
		/// strings stay null.
		/// </summary>
		public VIP(IEnumerable<XElement> _elements)
		{
			foreach (XElement current in _elements)
			{
				ConfigurationData.VIP.VipData vipData = new ConfigurationData.VIP.VipData();
				foreach (XAttribute current2 in current.Attributes())
				{
					string a;
					if ((a = current2.Name.ToString()) != null)
					{
						if (!(a == "id"))
						{
							if (!(a == "name"))
							{
								if (!(a == "description"))
								{
									if (!(a == "pic"))
									{
										if (!(a == "bonus"))
										{
											if (!(a == "bonus_extra"))
											{
												if (a == "chips_extra")
												{
													vipData.chips_extra = decimal.Parse(current2.Value, System.Globalization.CultureInfo.InvariantCulture);
												}
											}
											else
											{
												vipData.bonus_extra = decimal.Parse(current2.Value, System.Globalization.CultureInfo.InvariantCulture);
											}
										}
										else
										{
											vipData.bonus = decimal.Parse(current2.Value, System.Globalization.CultureInfo.InvariantCulture);
										}
									}
									else
									{
										vipData.pic = current2.Value;
									}
								}
								else
								{
									vipData.description = current2.Value;
								}
							}
							else
							{
								vipData.name = current2.Value;
							}
						}
						else
						{
							vipData.id = current2.Value;
						}
					}
				}
				this.dataList.Add(vipData);
			}
		}
	}

	public ConfigurationData.PokerConfiguration pokerConfiguration;

	/// <summary>
	/// Reports through the callback: ERROR when no configuration document is available, otherwise
	/// SUCCESS after parsing.
	/// </summary>
	public void InitData(Action<RequestStatus> request)
	{
		bool flag = false;
		XDocument xmlPokerConfig = Singleton<DataLoadManager>.Instance.GetXmlPokerConfig();
		if (xmlPokerConfig != null)
		{
			// A new object is made each call, so sections missing from this document are null
			// rather than left over from an earlier load.
			this.pokerConfiguration = new ConfigurationData.PokerConfiguration();
			foreach (XElement current in xmlPokerConfig.Root.Elements())
			{
				switch (current.Name.ToString())
				{
				case "apps":
					this.pokerConfiguration.apps = new ConfigurationData.Apps(current.Elements());
					break;
				case "urls":
					this.pokerConfiguration.urls = new ConfigurationData.Urls(current.Elements());
					break;
				case "servers":
					this.pokerConfiguration.servers = new ConfigurationData.Servers(current.Elements());
					break;
				case "money":
					this.pokerConfiguration.money = new ConfigurationData.Money(current);
					break;
				case "speeds":
					this.pokerConfiguration.speeds = new ConfigurationData.Speeds(current.Elements());
					break;
				case "bets":
					this.pokerConfiguration.bets = new ConfigurationData.Bets(current);
					break;
				case "levels":
					this.pokerConfiguration.levels = new ConfigurationData.Levels(current.Elements());
					break;
				case "gifts":
					this.pokerConfiguration.gifts = new ConfigurationData.Gifts(current.Elements());
					break;
				case "feeds":
					this.pokerConfiguration.feeds = new ConfigurationData.Feeds(current.Elements());
					break;
				case "xp":
					this.pokerConfiguration.xp = new ConfigurationData.XP(current.Elements());
					break;
				case "vips":
					this.pokerConfiguration.vip = new ConfigurationData.VIP(current.Elements());
					break;
				case "promos":
					this.pokerConfiguration.promos = new ConfigurationData.Promos(current.Elements());
					break;
				}
			}
			string[] array = ConstantData.POKER_CONFIG_PATH.Split(new char[]
			{
				':'
			});
			// Always true, because Split returns at least one element.
			if (array.Length > 0)
			{
				string text2 = array[1].Substring(2, array[1].Length - 2);
				// Keeps the host up to the first slash, e.g. "host/dir/file.xml" becomes "host". A
				// path with no slash after the host makes IndexOf return -1 and Substring throw.
				text2 = text2.Substring(0, text2.IndexOf("/"));
				// The scheme is always rebuilt as plain http, whatever scheme the configuration
				// path used.
				ConstantData.CASINO_PATH = "http://" + text2;
				// This needs the "urls" section to have been parsed; if the document has none,
				// urls is null and this line throws.
				foreach (ConfigurationData.Urls.Url current2 in this.pokerConfiguration.urls.urls)
				{
					if (current2.type == "i18n")
					{
						// Only the first "i18n" entry is used, and the English feed file name is
						// appended straight to its path, so that path must end with a separator,
						// e.g. "…/i18n/" + "en.xml".
						ConstantData.POKER_FEED_PATH = current2.path + "en.xml";
						// Runs after POKER_FEED_PATH is set so the feed list loads from the new
						// path; if no "i18n" entry exists, neither the path nor the feed list is
						// set.
						Provider.Instance.FacebookPost.InitFeedDataList();
						break;
					}
				}
			}
			// Runs after all sections are parsed; it presumably reads the money postfixes, which
			// would be null if "money" was absent.
			Provider.Instance.ApplicationManager.InitPostfixes();
			// Success is reported only when a document was returned; any exception thrown while
			// parsing escapes before the callback runs.
			flag = true;
		}
		if (!flag)
		{
			request(RequestStatus.ERROR);
			return;
		}
		request(RequestStatus.OK);
	}
}
