/*
 * Tracks one round's status and score, raising GameStatusWasChanged on every status change. A
 * round that ends normally raises GameWasEnded with the score; if the masked copy disagrees, it
 * raises TriedToFoolUs and returns to Menu. StartGame must run before AddPoint and EndGame,
 * because it draws the mask that both of them use.
 */
using System;
using UnityEngine;

public enum GameStatus { Menu, WaitingToStartTheGame, Playing, Lost }

// The score is also kept masked with a key drawn each round: a score changed from outside won't match it.
public class GameController : MonoBehaviour {

    public event Action<GameStatus> GameStatusWasChanged;

    public event Action<int> GameWasEnded;

    public event Action<int> TriedToFoolUs;

    private readonly System.Random _random = new System.Random();

    private GameStatus _gameStatus;

    private int _score, _maskedScore, _mask;

    public GameStatus GameStatus {
        get { return _gameStatus; }
        private set {
            _gameStatus = value;
            GameStatusWasChanged(value);
        }
    }

    public void GetReadyToStartGame() {
        GameStatus = GameStatus.WaitingToStartTheGame;
    }

    public void StartGame() {
        _mask = _random.Next();
        _score = 0;
        // A zero score XOR the mask is the mask itself, so the masked copy starts consistent.
        _maskedScore = _mask;
        GameStatus = GameStatus.Playing;
    }

    public void AddPoint() {
        _score++;
        _maskedScore = _score ^ _mask;
    }

    public void EndGame() {
        // For example, with mask 5 and three points the masked copy is 3^5=6, and 6^5=3 matches.
        // If _score alone is set to 99, 3≠99, so the round counts as tampered.
        if ((_maskedScore ^ _mask) != _score) {
            TriedToFoolUs(_score);
            GameStatus = GameStatus.Menu;
            return;
        }
        GameStatus = GameStatus.Lost;
        GameWasEnded(_score);
    }
}
