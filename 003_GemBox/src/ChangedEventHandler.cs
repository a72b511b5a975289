
internal delegate void ChangedEventHandler(object sender, ResourceEventArgs e);
