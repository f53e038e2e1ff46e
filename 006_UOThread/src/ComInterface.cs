using System.Runtime.InteropServices;

namespace UOThread
{
  /// <summary>
  /// Интерфейс, реализуемый компонентом
  /// </summary>
  [Guid("B0AF571C-0DDB-47c2-B85C-07E79AF9DAEE")]
  public interface ComInterface
  {
    /// <summary>
    /// Инициализировать поток связи с БД
    /// </summary>
    [DispId(1)]
    void Init(string ServerName, string DbName, int hwnd, int isDebug);

    /// <summary>
    /// Запросить текущий статус выполнения
    /// </summary>
    /// <returns>Статус выполнения</returns>
    [DispId(2)]
    string GetStatus();

    /// <summary>
    /// Завершить все операции и выйти из сервиса
    /// </summary>
    [DispId(3)]
    void DestroyThread();
  }
}
