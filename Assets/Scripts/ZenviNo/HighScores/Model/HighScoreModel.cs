/*
 * Plain data handed to high-score callbacks: a local result with its one-based place and whether
 * it made the top ten, and the server's per-category places with the check's outcome.
 */
using System.Collections.Generic;

namespace Assets.Scripts.ZenviNo.HighScores.Model {
    public class HighScoreResult {
        public bool BrokeRecord;
        public int Place;
    }

    public class Nomination {
        public int Place;
        public string Category;
    }

    public class Nominations {
        public NominationResult Result;
        public List<Nomination> NominationsData;
    }

    public enum NominationResult { NotNominated, PlayerNameRequired, Submitted }
}
