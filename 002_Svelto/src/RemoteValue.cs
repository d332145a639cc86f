  /// <summary>
  /// Pairs a string key with a ConfigValue and tracks whether RoomConnectionManager reports the
  /// room for that key as online. Subscribe runs at most one check at a time and calls back only
  /// when the loaded state changes.
  /// </summary>
  internal sealed class RemoteValue
    {
      private bool isLoaded;
      private bool checkPending;
      private readonly string key;
      private readonly ConfigValue value;
      public RemoteValue() : base()
      {
        // value stays null here.
        this.key = string.Empty;
      }
      public RemoteValue(string key, ConfigValue value)
      {
        this.key = key;
        this.value = value;
      }
      public string GetKey()
      {
        return this.key;
      }
      public bool IsLoaded()
      {
        return this.isLoaded;
      }
      public ConfigValue GetValue()
      {
        return this.value;
      }
      public override string ToString()
      {
        return string.Concat((object) this.key, (object) " : ", (object) this.value);
      }
      public void Subscribe(System.Action callback)
      {
        if (!this.checkPending)
        {
          // A Subscribe call made while a check is pending is ignored, and its callback is never
          // called.
          this.checkPending = true;
          RoomConnectionManager.GetInstance().CheckRoomOnline(this.key, new System.Action<bool>(loaded =>
          {
            this.checkPending = false;
            // isLoaded starts false, so a first result of false raises no callback.
            if (loaded != this.isLoaded)
            {
              this.isLoaded = loaded;
              callback();
            }
          }));
        }
      }
    }
