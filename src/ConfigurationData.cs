/*
 * Turns the poker configuration XML from DataLoadManager into a tree of serializable objects held
 * on the ConfigurationData singleton. InitData walks the child sections of the document root and
 * passes each recognised section to the constructor of the matching nested class. Most of those
 * constructors build one entry per child element by reading its attributes by name, while Money
 * reads the section element itself and Bets reads both. Once parsing is done, InitData derives the
 * casino host and the feed path into ConstantData, asks FacebookPost and ApplicationManager to
 * initialise, and then reports through the callback.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using iCore;

/// <summary>
/// The parsed result lives in pokerConfiguration, and InitData is the one method here that builds
/// it.
/// </summary>
public class ConfigurationData : Singleton<ConfigurationData>
{
	/// <summary>
	/// Each field is filled by InitData from the root section of the same name, except that the
	/// "vips" section goes to vip. A section missing from the document leaves its field null, and a
	/// repeated section replaces the object built from the earlier one.
	/// </summary>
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
		/// Builds one Promo per element, in document order. Attributes are matched by exact name,
		/// unknown ones are ignored, and missing ones leave string.Empty. Every value is kept as a
		/// raw string, so width and height are not checked as numbers.
		/// </summary>
		public Promos(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				ConfigurationData.Promos.Promo promo = new ConfigurationData.Promos.Promo();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					// XName.ToString() gives the bare local name, or "{namespace}name" for a
					// namespaced attribute. A namespaced attribute therefore matches none of the
					// names below and is skipped.
					if ((name = attribute.Name.ToString()) != null)
					{
						if (!(name == "id"))
						{
							if (!(name == "text"))
							{
								if (!(name == "link"))
								{
									if (!(name == "pic"))
									{
										if (!(name == "type"))
										{
											if (!(name == "width"))
											{
												if (name == "height")
												{
													promo.height = attribute.Value;
												}
											}
											else
											{
												promo.width = attribute.Value;
											}
										}
										else
										{
											promo.type = attribute.Value;
										}
									}
									else
									{
										promo.pic = attribute.Value;
									}
								}
								else
								{
									promo.link = attribute.Value;
								}
							}
							else
							{
								promo.text = attribute.Value;
							}
						}
						else
						{
							promo.id = attribute.Value;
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

		/// <summary>
		/// Uses the same pattern as Promos. There is one App per element, each with seven optional
		/// string attributes that default to string.Empty.
		/// </summary>
		public Apps(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				ConfigurationData.Apps.App app = new ConfigurationData.Apps.App();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						if (!(name == "network"))
						{
							if (!(name == "id"))
							{
								if (!(name == "link"))
								{
									if (!(name == "scope"))
									{
										if (!(name == "page_id"))
										{
											if (!(name == "page_url"))
											{
												if (name == "invite")
												{
													app.invite = attribute.Value;
												}
											}
											else
											{
												app.page_url = attribute.Value;
											}
										}
										else
										{
											app.page_id = attribute.Value;
										}
									}
									else
									{
										app.scope = attribute.Value;
									}
								}
								else
								{
									app.link = attribute.Value;
								}
							}
							else
							{
								app.id = attribute.Value;
							}
						}
						else
						{
							app.network = attribute.Value;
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

		/// <summary>
		/// Builds one Url per element. InitData later scans these entries for the type "i18n" to
		/// find the feed location.
		/// </summary>
		public Urls(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				ConfigurationData.Urls.Url url = new ConfigurationData.Urls.Url();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						if (!(name == "type"))
						{
							if (name == "path")
							{
								url.path = attribute.Value;
							}
						}
						else
						{
							url.type = attribute.Value;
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
			/// <summary>
			/// Unlike the other string fields, ports has no initialiser and stays null when its
			/// attribute is absent.
			/// </summary>
			public int id;

			public int secure;

			public int active;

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
		/// The int fields are parsed with Convert.ToInt32. Empty values behave differently by
		/// field: for id and special an empty value throws FormatException, while secure, active
		/// and name skip empty values and keep 0 or string.Empty.
		/// </summary>
		public Servers(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				ConfigurationData.Servers.Server server = new ConfigurationData.Servers.Server();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						if (!(name == "id"))
						{
							if (!(name == "name"))
							{
								if (!(name == "secure"))
								{
									if (!(name == "active"))
									{
										if (!(name == "host"))
										{
											if (!(name == "ports"))
											{
												if (!(name == "sports"))
												{
													if (name == "special")
													{
														server.special = Convert.ToInt32(attribute.Value);
													}
												}
												else
												{
													server.sports = attribute.Value;
												}
											}
											else
											{
												server.ports = attribute.Value;
											}
										}
										else
										{
											server.host = attribute.Value;
										}
									}
									else if (!string.IsNullOrEmpty(attribute.Value))
									{
										server.active = Convert.ToInt32(attribute.Value);
									}
								}
								else if (!string.IsNullOrEmpty(attribute.Value))
								{
									server.secure = Convert.ToInt32(attribute.Value);
								}
							}
							else if (!string.IsNullOrEmpty(attribute.Value))
							{
								server.name = attribute.Value;
							}
						}
						else
						{
							server.id = Convert.ToInt32(attribute.Value);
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
		/// Reads the attributes of the "money" section element itself, not of its children, so any
		/// child elements are ignored. A non-numeric zeros or digits value throws FormatException.
		/// </summary>
		public Money(XElement _element)
		{
			foreach (XAttribute attribute in _element.Attributes())
			{
				string name;
				if ((name = attribute.Name.ToString()) != null)
				{
					if (!(name == "postfixes"))
					{
						if (!(name == "zeros"))
						{
							if (name == "digits")
							{
								this.digits = Convert.ToInt32(attribute.Value);
							}
						}
						else
						{
							this.zeros = Convert.ToInt32(attribute.Value);
						}
					}
					else
					{
						this.postfixes = attribute.Value;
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

		/// <summary>
		/// Each element yields a name and an int value. A value outside the int range throws
		/// OverflowException, and a non-numeric value throws FormatException.
		/// </summary>
		public Speeds(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				ConfigurationData.Speeds.Speed speed = new ConfigurationData.Speeds.Speed();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						if (!(name == "name"))
						{
							if (name == "value")
							{
								speed.value = Convert.ToInt32(attribute.Value);
							}
						}
						else
						{
							speed.name = attribute.Value;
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
			foreach (XAttribute attribute in _element.Attributes())
			{
				string name;
				if ((name = attribute.Name.ToString()) != null)
				{
					if (!(name == "buyInMin"))
					{
						if (!(name == "buyInMax"))
						{
							// The buy-in text comes from an attribute literally named "__text",
							// not from the element's text content.
							if (name == "__text")
							{
								this.text = attribute.Value;
							}
						}
						else
						{
							this.buyInMax = Convert.ToDecimal(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
					else
					{
						this.buyInMin = Convert.ToDecimal(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			}
			// Every child element becomes a Bet whatever its name. A child without a value
			// attribute still adds a Bet whose value is 0, and the order of the list follows the
			// document.
			foreach (XElement element in _element.Elements())
			{
				ConfigurationData.Bets.Bet bet = new ConfigurationData.Bets.Bet();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						if (name == "value")
						{
							bet.value = Convert.ToDecimal(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}
				}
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
		/// Levels are stored in document order, with no sorting by id or xp. The id, xp and maxBet
		/// values go through Convert.ToInt32, so a missing attribute leaves 0 but an empty or
		/// non-integer value throws.
		/// </summary>
		public Levels(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				ConfigurationData.Levels.Level level = new ConfigurationData.Levels.Level();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						if (!(name == "id"))
						{
							if (!(name == "xp"))
							{
								if (!(name == "maxBet"))
								{
									if (name == "name")
									{
										level.name = attribute.Value;
									}
								}
								else
								{
									level.maxBet = Convert.ToInt32(attribute.Value);
								}
							}
							else
							{
								level.xp = Convert.ToInt32(attribute.Value);
							}
						}
						else
						{
							level.id = Convert.ToInt32(attribute.Value);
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

		/// <summary>
		/// Gift id is parsed as an int, and the other attributes stay as strings defaulting to
		/// string.Empty.
		/// </summary>
		public Gifts(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				ConfigurationData.Gifts.Gift gift = new ConfigurationData.Gifts.Gift();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						if (!(name == "id"))
						{
							if (!(name == "name"))
							{
								if (!(name == "pic"))
								{
									if (name == "category")
									{
										gift.category = attribute.Value;
									}
								}
								else
								{
									gift.pic = attribute.Value;
								}
							}
							else
							{
								gift.name = attribute.Value;
							}
						}
						else
						{
							gift.id = Convert.ToInt32(attribute.Value);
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
		public Dictionary<string, string> feeds = new Dictionary<string, string>();

		/// <summary>
		/// Builds a lookup from each element's attributes by position, not by name. This type has
		/// no parameterless constructor, so it can only be built from elements.
		/// </summary>
		public Feeds(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				string key = string.Empty;
				string value = string.Empty;
				// The position counts attributes in document order. The first attribute's value
				// becomes the key, the second's becomes the value, and any later ones are ignored.
				// For example, attributes a="x" b="y" c="z" yield the entry x → y.
				int position = 0;
				foreach (XAttribute attribute in element.Attributes())
				{
					if (position == 0)
					{
						key = attribute.Value;
					}
					else if (position == 1)
					{
						value = attribute.Value;
					}
					position++;
				}
				// An element with fewer than two attributes, or with an empty key or value, adds
				// nothing.
				if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
				{
					// Dictionary.Add throws ArgumentException if two elements produce the same
					// key, which aborts the whole InitData call.
					this.feeds.Add(key, value);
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
		/// No value is parsed here: code, xp, vipXp and description all stay strings and remain
		/// null when their attribute is absent. The XML attribute name vip_xp maps to the field
		/// vipXp.
		/// </summary>
		public XP(IEnumerable<XElement> _elements)
		{
			foreach (XElement element in _elements)
			{
				ConfigurationData.XP.XpData xpData = new ConfigurationData.XP.XpData();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						if (!(name == "code"))
						{
							if (!(name == "xp"))
							{
								if (!(name == "vip_xp"))
								{
									if (name == "description")
									{
										xpData.description = attribute.Value;
									}
								}
								else
								{
									xpData.vipXp = attribute.Value;
								}
							}
							else
							{
								xpData.xp = attribute.Value;
							}
						}
						else
						{
							xpData.code = attribute.Value;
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
			foreach (XElement element in _elements)
			{
				ConfigurationData.VIP.VipData vipData = new ConfigurationData.VIP.VipData();
				foreach (XAttribute attribute in element.Attributes())
				{
					string name;
					if ((name = attribute.Name.ToString()) != null)
					{
						// The VIP id is kept as a string, unlike the int ids of servers, levels
						// and gifts.
						if (!(name == "id"))
						{
							if (!(name == "name"))
							{
								if (!(name == "description"))
								{
									if (!(name == "pic"))
									{
										if (!(name == "bonus"))
										{
											if (!(name == "bonus_extra"))
											{
												if (name == "chips_extra")
												{
													vipData.chips_extra = decimal.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
												}
											}
											else
											{
												vipData.bonus_extra = decimal.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
											}
										}
										else
										{
											vipData.bonus = decimal.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
										}
									}
									else
									{
										vipData.pic = attribute.Value;
									}
								}
								else
								{
									vipData.description = attribute.Value;
								}
							}
							else
							{
								vipData.name = attribute.Value;
							}
						}
						else
						{
							vipData.id = attribute.Value;
						}
					}
				}
				this.dataList.Add(vipData);
			}
		}
	}

	/// <summary>
	/// This field is null until InitData finds a document, and each successful call replaces it
	/// with a newly built object.
	/// </summary>
	public ConfigurationData.PokerConfiguration pokerConfiguration;

	/// <summary>
	/// Reports through the callback: ERROR when no configuration document is available, otherwise
	/// OK after parsing.
	/// </summary>
	public void InitData(Action<RequestStatus> callback)
	{
		// The parsed flag becomes true only when a document was present and every step below ran
		// without throwing.
		bool parsed = false;
		XDocument xmlPokerConfig = Singleton<DataLoadManager>.Instance.GetXmlPokerConfig();
		if (xmlPokerConfig != null)
		{
			// The new object is assigned before parsing starts. If an exception escapes a section
			// constructor, a partly filled configuration remains here and the callback is never
			// invoked.
			this.pokerConfiguration = new ConfigurationData.PokerConfiguration();
			foreach (XElement section in xmlPokerConfig.Root.Elements())
			{
				// Section names are matched exactly, and sections with other names are skipped.
				switch (section.Name.ToString())
				{
				case "apps":
					this.pokerConfiguration.apps = new ConfigurationData.Apps(section.Elements());
					break;
				case "urls":
					this.pokerConfiguration.urls = new ConfigurationData.Urls(section.Elements());
					break;
				case "servers":
					this.pokerConfiguration.servers = new ConfigurationData.Servers(section.Elements());
					break;
				case "money":
					// Money and Bets receive the section element itself because they read its
					// attributes. Every other section receives only the section's child elements.
					this.pokerConfiguration.money = new ConfigurationData.Money(section);
					break;
				case "speeds":
					this.pokerConfiguration.speeds = new ConfigurationData.Speeds(section.Elements());
					break;
				case "bets":
					this.pokerConfiguration.bets = new ConfigurationData.Bets(section);
					break;
				case "levels":
					this.pokerConfiguration.levels = new ConfigurationData.Levels(section.Elements());
					break;
				case "gifts":
					this.pokerConfiguration.gifts = new ConfigurationData.Gifts(section.Elements());
					break;
				case "feeds":
					this.pokerConfiguration.feeds = new ConfigurationData.Feeds(section.Elements());
					break;
				case "xp":
					this.pokerConfiguration.xp = new ConfigurationData.XP(section.Elements());
					break;
				case "vips":
					this.pokerConfiguration.vip = new ConfigurationData.VIP(section.Elements());
					break;
				case "promos":
					this.pokerConfiguration.promos = new ConfigurationData.Promos(section.Elements());
					break;
				}
			}
			string[] pathParts = ConstantData.POKER_CONFIG_PATH.Split(new char[]
			{
				':'
			});
			if (pathParts.Length > 0)
			{
				string host = pathParts[1].Substring(2, pathParts[1].Length - 2);
				host = host.Substring(0, host.IndexOf("/"));
				ConstantData.CASINO_PATH = "http://" + host;
				// Only the first Url of type "i18n" is used. The break means InitFeedDataList runs
				// at most once per InitData call, and if no such entry exists the feed path is
				// left unchanged.
				foreach (ConfigurationData.Urls.Url url in this.pokerConfiguration.urls.urls)
				{
					if (url.type == "i18n")
					{
						// "en.xml" is appended directly with no separator, so the i18n path must
						// already end with one. For example, a path ending in "lang/" gives
						// "lang/en.xml".
						ConstantData.POKER_FEED_PATH = url.path + "en.xml";
						Provider.Instance.FacebookPost.InitFeedDataList();
						break;
					}
				}
			}
			// Runs after all sections are parsed, as it reads the money postfixes; without a "money"
			// section it uses K, M, B and T.
			Provider.Instance.ApplicationManager.InitPostfixes();
			parsed = true;
		}
		// ERROR is reported only when GetXmlPokerConfig returned null. In every case where parsing
		// completes, the callback receives OK.
		if (!parsed)
		{
			callback(RequestStatus.ERROR);
			return;
		}
		callback(RequestStatus.OK);
	}
}
