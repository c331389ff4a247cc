// Stand-in for the game's global high-score server: tables "All time" and "Today" of ten places, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public class HighScoreServer {
    private readonly List<(string name, int score, DateTime day)> scores = new();

    public HighScoreServer(string prefix) {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(() => { while (true) Serve(listener.GetContext()); });
    }

    private void Serve(HttpListenerContext context) {
        var query = context.Request.QueryString;
        bool submit = query["check"] == "False";
        var answer = new StringBuilder();
        if (submit && string.IsNullOrEmpty(query["name"])) {
            context.Response.StatusCode = 400;
        }
        else {
            foreach (string category in new[] { "All time", "Today" }) {
                // Best first; an equal score stays after the ones sent before it.
                var table = scores.Where(s => category == "All time" || s.day == DateTime.Today).OrderByDescending(s => s.score).Take(10).ToList();
                if (context.Request.RawUrl.Contains("highscores")) {
                    for (int i = 0; i < table.Count; i++) answer.Append(category + ";" + (i + 1) + ";" + table[i].name + ";" + table[i].score + "\n");
                }
                else {
                    int place = table.Count(s => s.score >= int.Parse(query["score"])) + 1;
                    if (place <= 10) answer.Append(category + ";" + place + "\n");
                }
            }
            if (submit) scores.Add((query["name"], int.Parse(query["score"]), DateTime.Today));
        }
        byte[] body = Encoding.UTF8.GetBytes(answer.ToString());
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
