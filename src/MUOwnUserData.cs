using System;

/// <summary>
/// The logged-in player's data: the user data plus the wallet (enne, tickets, tacarat) and exp.
/// Tickets recover one every MUGameManager.ticketRecoverySec seconds from the time they were read.
/// </summary>
public class MUOwnUserData : MUUserData {
	private int _enne = 0;
	private int _ticket = 0;
	private int _ticketMax = 0;
	private int _freeTacarat = 0;
	private int _paidTacarat = 0;
	private int _exp = 0;
	private int _nextExp = 0;
	private DateTime _ticketTime = DateTime.MinValue;

	public event Action<MUOwnUserData> onChangedEnne;
	public event Action<MUOwnUserData> onChangedTicket;
	public event Action<MUOwnUserData> onChangedTacarat;

	public int enne {
		get { return _enne; }
		set {
			_enne = value;
			onChangedEnne?.Invoke(this);
		}
	}

	public int ticket {
		get { return _ticket; }
	}

	public int ticketMax {
		get { return _ticketMax; }
	}

	public bool isMaxTicket {
		get { return _ticket >= _ticketMax; }
	}

	public int freeTacarat {
		get { return _freeTacarat; }
		set {
			_freeTacarat = value;
			onChangedTacarat?.Invoke(this);
		}
	}

	public int paidTacarat {
		get { return _paidTacarat; }
	}

	public int tacarat {
		get { return _freeTacarat + _paidTacarat; }
	}

	public int exp {
		get { return _exp; }
	}

	public int nextExp {
		get { return _nextExp; }
	}

	/// <summary>
	/// Adds the tickets recovered since they were read and returns the seconds left until they are
	/// full (0 when full, or when the server gave no recovery time).
	/// </summary>
	public int UpdateTicket() {
		int recoverySec = MUGameManager.instance.ticketRecoverySec;
		if (isMaxTicket || recoverySec <= 0) {
			return 0;
		}
		DateTime now = MUGameTime.time;
		int recovered = (int)((now - _ticketTime).TotalSeconds / recoverySec);
		if (recovered > 0) {
			_ticket = Math.Min(_ticket + recovered, _ticketMax);
			_ticketTime = _ticketTime.AddSeconds(recovered * recoverySec);
			onChangedTicket?.Invoke(this);
			if (isMaxTicket) {
				return 0;
			}
		}
		int toNext = recoverySec - (int)(now - _ticketTime).TotalSeconds;
		return toNext + (_ticketMax - _ticket - 1) * recoverySec;
	}

	protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent) {
		base.PropertyProcess(proc, parent);

		proc.Property("enne", ref _enne);
		proc.Property("ticket", ref _ticket);
		proc.Property("ticketMax", ref _ticketMax);
		proc.Property("freeTacarat", ref _freeTacarat);
		proc.Property("paidTacarat", ref _paidTacarat);
		proc.Property("exp", ref _exp);
		proc.Property("nextExp", ref _nextExp);

		if (proc.isReader) {
			_ticketTime = MUGameTime.time;
			onChangedEnne?.Invoke(this);
			onChangedTicket?.Invoke(this);
			onChangedTacarat?.Invoke(this);
		}
	}
}
