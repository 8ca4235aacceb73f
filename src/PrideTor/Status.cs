/*
 * Tens digit picks normal, announce or maintenance; ones digit picks general or admin.
 */
using UnityEngine;

namespace PrideTor{
	internal enum Status{
		NormalGeneral = 0,
		NormalAdmin = 1,
		AnnounceGeneral = 10,
		AnnounceAdmin = 11,
		MaintenanceGeneral = 20,
		MaintenanceAdmin = 21,
	};
}
