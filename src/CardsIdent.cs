/*
 * Holds GameObject references for a 52-card deck, grouped by suit: four nested serializable
 * classes each have thirteen rank fields, TWO through ACE, and the outer class has one field per
 * suit. The Serializable attributes let Unity save and edit these nested fields when a CardsIdent
 * is a serialized field of a component. Nothing here assigns the references.
 */
using System;
using UnityEngine;

[Serializable]
public class CardsIdent {
	public SPADES spades;
	/// <summary>
	/// Each suit class repeats the same thirteen rank fields, so code that picks a card by rank
	/// must name the field separately in each suit.
	/// </summary>
	[Serializable]
	public class SPADES {
		public GameObject TWO;
		public GameObject THREE;
		public GameObject FOUR;
		public GameObject FIVE;
		public GameObject SIX;
		public GameObject SEVEN;
		public GameObject EIGHT;
		public GameObject NINE;
		public GameObject TEN;
		public GameObject JACK;
		public GameObject QUEEN;
		public GameObject KING;
		public GameObject ACE;
	}
	public CLUBS clubs;
	[Serializable]
	public class CLUBS {
		public GameObject TWO;
		public GameObject THREE;
		public GameObject FOUR;
		public GameObject FIVE;
		public GameObject SIX;
		public GameObject SEVEN;
		public GameObject EIGHT;
		public GameObject NINE;
		public GameObject TEN;
		public GameObject JACK;
		public GameObject QUEEN;
		public GameObject KING;
		public GameObject ACE;
	}
	public DIAMONDS diamonds;
	[Serializable]
	public class DIAMONDS {
		public GameObject TWO;
		public GameObject THREE;
		public GameObject FOUR;
		public GameObject FIVE;
		public GameObject SIX;
		public GameObject SEVEN;
		public GameObject EIGHT;
		public GameObject NINE;
		public GameObject TEN;
		public GameObject JACK;
		public GameObject QUEEN;
		public GameObject KING;
		public GameObject ACE;
	}
	/// <summary>
	/// The HEARTS suit is stored under the field name heats, and callers must use that spelling.
	/// </summary>
	public HEARTS heats;
	[Serializable]
	public class HEARTS {
		public GameObject TWO;
		public GameObject THREE;
		public GameObject FOUR;
		public GameObject FIVE;
		public GameObject SIX;
		public GameObject SEVEN;
		public GameObject EIGHT;
		public GameObject NINE;
		public GameObject TEN;
		public GameObject JACK;
		public GameObject QUEEN;
		public GameObject KING;
		public GameObject ACE;
	}
}
