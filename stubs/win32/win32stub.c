/* Stands in for the Windows API (user32, kernel32, advapi32, shell32, iphlpapi) that the suite
   P/Invokes: only the functions the code calls, mapped by out/<assembly>.config (dllmap.config).
   Mono hosts the process, so its embedding API is resolved from the running process at load time.
   The code writes SECURITY_ATTRIBUTES, EXPLICIT_ACCESS and SECURITY_DESCRIPTOR in the layout of the
   process's pointer size, and MEMORYSTATUS with 32-bit fields: they are read and written here as
   the code lays them out. */
#include <mono/metadata/object.h>
#include <mono/metadata/debug-helpers.h>
#include <mono/metadata/appdomain.h>
#include <stdlib.h>
#include <errno.h>
#include <string.h>
#include <stdio.h>
#include <fcntl.h>
#include <unistd.h>
#include <mntent.h>
#include <ifaddrs.h>
#include <time.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <sys/sysinfo.h>
#include <arpa/inet.h>
#include <netpacket/packet.h>

typedef unsigned int U;
static __thread U err;
U GetLastError(void) { return err; }
void *LocalFree(void *p) { free(p); return NULL; }

static MonoString *ms(const mono_unichar2 *w) { int n = 0; while (w[n]) n++; return mono_string_new_utf16(mono_domain_get(), w, n); }
/* "C:\dir\x" -> "/dir/x", as MONO_IOMAP=all maps the paths the programs use; free with mono_free */
static char *upath(const mono_unichar2 *w)
{
	char *s = mono_string_to_utf8(ms(w)), *p;
	if (s[0] && s[1] == ':') memmove(s, s + 2, strlen(s + 1));
	for (p = s; *p; p++) if (*p == '\\') *p = '/';
	return s;
}

/* A System.Threading.Mutex made through Mono, so WaitOne/ReleaseMutex know its handle. Mono keeps
   named mutexes per process: the same name gives the same mutex and createdNew false. */
void *CreateMutex(void *sa, int own, const mono_unichar2 *name)
{
	static MonoClass *k; static MonoMethod *ctor, *handle, *safe, *invalid;
	MonoObject *m, *exc = NULL, *h;
	MonoBoolean o = own != 0, created = 1;
	void *args[3] = { &o, name ? ms(name) : NULL, &created };
	if (!handle) {
		MonoMethodDesc *d = mono_method_desc_new("Mutex:.ctor(bool,string,bool&)", 0);
		k = mono_class_from_name(mono_get_corlib(), "System.Threading", "Mutex");
		ctor = mono_method_desc_search_in_class(d, k);
		mono_method_desc_free(d);
		handle = mono_property_get_get_method(mono_class_get_property_from_name(k, "Handle"));
		safe = mono_property_get_get_method(mono_class_get_property_from_name(mono_class_get_parent(k), "SafeWaitHandle"));
		invalid = mono_class_get_method_from_name(mono_class_get_parent(mono_class_get_parent(mono_class_from_name(mono_get_corlib(), "Microsoft.Win32.SafeHandles", "SafeWaitHandle"))), "SetHandleAsInvalid", 0);
	}
	m = mono_object_new(mono_domain_get(), k);
	mono_runtime_invoke(ctor, m, args, &exc);
	if (exc) { err = 6; return NULL; } /* ERROR_INVALID_HANDLE: the name belongs to another kind of object */
	mono_gchandle_new(m, 0);
	h = mono_runtime_invoke(handle, m, NULL, NULL);
	/* the caller's SafeWaitHandle owns the handle from here: this Mutex must not close it too */
	mono_runtime_invoke(invalid, mono_runtime_invoke(safe, m, NULL, NULL), NULL, NULL);
	err = created ? 0 : 0xb7; /* ERROR_ALREADY_EXISTS */
	errno = err; /* what Mono keeps for Marshal.GetLastWin32Error after a SetLastError call */
	return *(void **)mono_object_unbox(h);
}

/* SID: revision 1, count, 6-byte authority, count sub-authorities */
int AllocateAndInitializeSid(const unsigned char *auth, unsigned char n, U s0, U s1, U s2, U s3, U s4, U s5, U s6, U s7, void **sid)
{
	U s[8] = { s0, s1, s2, s3, s4, s5, s6, s7 };
	unsigned char *p = malloc(8 + 4 * n);
	p[0] = 1; p[1] = n; memcpy(p + 2, auth, 6); memcpy(p + 8, s, 4 * n);
	*sid = p; err = 0;
	return 1;
}
void FreeSid(void *sid) { free(sid); }

/* EXPLICIT_ACCESS: access mask, mode, inheritance, then the trustee (pointer, operation, form, type,
   SID); 0x30 bytes each with 8-byte pointers. Builds an ACL (header, then one ACE per
   granted/set/denied entry). */
typedef struct { U access, mode, inherit; void *multi; U op, form, type; unsigned char *sid; } EA;
U SetEntriesInAcl(U n, EA *ea, void *old, void **acl)
{
	unsigned char *a = calloc(1, 8 + 48 * n), *e, *sid;
	unsigned short size = 8, cnt = 0;
	U i, mode;
	for (i = 0; i < n; i++, ea++) {
		mode = ea->mode; sid = ea->sid;
		if (mode < 1 || mode > 3) continue;
		e = a + size; e[0] = mode == 3; e[1] = ea->inherit; memcpy(e + 4, &ea->access, 4);
		memcpy(e + 8, sid, 8 + 4 * sid[1]);
		e[2] = 16 + 4 * sid[1]; size += e[2]; cnt++;
	}
	a[0] = 2; memcpy(a + 2, &size, 2); memcpy(a + 4, &cnt, 2);
	*acl = a;
	return 0;
}

/* The code allocates the descriptor (20 bytes, 40 with 8-byte pointers) and only hands it on:
   revision, control, then the DACL pointer kept at 4 */
int InitializeSecurityDescriptor(unsigned char *sd, U rev)
{
	if (rev != 1) { err = 1305; return 0; } /* ERROR_UNKNOWN_REVISION */
	memset(sd, 0, 20); sd[0] = 1;
	return 1;
}
int SetSecurityDescriptorDacl(unsigned char *sd, int present, void *dacl, int defaulted)
{
	sd[2] = (present ? 4 : 0) | (defaulted ? 8 : 0); /* SE_DACL_PRESENT, SE_DACL_DEFAULTED */
	memcpy(sd + 4, &dacl, sizeof dacl);
	return 1;
}

/* The privilege calls before ExitWindowsEx: this process's token, SeShutdownPrivilege's LUID */
static int token;
int OpenProcessToken(void *proc, int access, void **tok) { *tok = &token; return 1; }
int LookupPrivilegeValue(const char *sys, const char *name, long long *luid)
{
	if (strcmp(name, "SeShutdownPrivilege")) { err = 1313; return 0; } /* ERROR_NO_SUCH_PRIVILEGE */
	*luid = 19;
	return 1;
}
int AdjustTokenPrivileges(void *tok, int all, void *tp, int len, void *prev, void *rlen) { err = 0; return 1; }
/* Logging off or restarting the host is not done by the stand-in: the request fails as unsupported. */
int ExitWindowsEx(int flags, int reason) { err = 50; return 0; } /* ERROR_NOT_SUPPORTED */

/* A desktop with no other program's windows; the programs' own forms belong to Mono's X11 driver,
   not to this user32: no window is found, visible or in the foreground. */
void *FindWindow(const char *cls, const char *title) { return NULL; }
int IsWindowVisible(void *w) { return 0; }
int SetForegroundWindow(void *w) { return 0; }
void *GetForegroundWindow(void) { return NULL; }
int GetWindowThreadProcessId(void *w, U *pid) { err = 1400; return 0; } /* ERROR_INVALID_WINDOW_HANDLE */
int AttachThreadInput(int a, int to, int on) { err = 87; return 0; } /* ERROR_INVALID_PARAMETER */
void *GetSystemMenu(void *w, U revert) { err = 1400; return NULL; }
int GetWindowLong(void *w, int i) { err = 1400; return 0; }
int SetWindowLong(void *w, int i, int v) { err = 1400; return 0; }
int GetCurrentThreadId(void) { return syscall(SYS_gettid); }

/* Windows 7 SP1 (6.1.7601), the normal path of every caller: 010 rejects major < 5 and checks the
   service pack at 5, 014 asks for an administrator below 6, 012 installs the Vista-and-later way above 5. */
typedef struct { U size, major, minor, build, platform; char csd[128]; unsigned short spmaj, spmin, suite; unsigned char type, res; } VER;
int GetVersionEx(VER *v)
{
	if (v->size != 148 && v->size != sizeof *v) { err = 122; return 0; } /* ERROR_INSUFFICIENT_BUFFER */
	v->major = 6; v->minor = 1; v->build = 7601; v->platform = 2; strcpy(v->csd, "Service Pack 1");
	if (v->size == sizeof *v) { v->spmaj = 1; v->spmin = 0; v->suite = 0x100; v->type = 1; v->res = 0; }
	return 1;
}
int GetVersionExA(VER *v) { return GetVersionEx(v); }

U GetTickCount(void)
{
	struct timespec t;
	clock_gettime(CLOCK_BOOTTIME, &t);
	return t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

/* 32-bit MEMORYSTATUS: sizes above 4 GB read 0xFFFFFFFF; the used amounts stay exact. */
#define C32(x) ((x) > 0xffffffffULL ? 0xffffffffU : (U)(x))
int GlobalMemoryStatus(U *m)
{
	struct sysinfo s;
	unsigned long long u, tp, ap, tf, af;
	sysinfo(&s); u = s.mem_unit;
	tp = s.totalram * u; ap = (s.freeram + s.bufferram) * u; tf = tp + s.totalswap * u; af = ap + s.freeswap * u;
	m[0] = 32; m[1] = tp ? (tp - ap) * 100 / tp : 0;
	m[2] = C32(tp); m[3] = m[2] - C32(tp - ap); m[4] = C32(tf); m[5] = m[4] - C32(tf - af);
	m[6] = m[7] = 0xffffffffU; /* a 64-bit address space */
	return 1;
}

/* DRIVE_NO_ROOT_DIR unless the path is a mount point; then by its file system type */
int GetDriveType(const mono_unichar2 *root)
{
	char *p = upath(root); size_t l = strlen(p); int t = 1;
	struct mntent *e; FILE *f = setmntent("/proc/mounts", "r");
	while (l > 1 && p[l - 1] == '/') p[--l] = 0;
	if (!l) strcpy(p, "/");
	while (f && (e = getmntent(f))) if (!strcmp(e->mnt_dir, p))
		t = strstr("iso9660 udf", e->mnt_type) ? 5 : strstr("nfs nfs4 cifs smb3 smbfs 9p fuse.sshfs", e->mnt_type) ? 4
			: strstr("tmpfs ramfs", e->mnt_type) ? 6 : 3;
	if (f) endmntent(f);
	mono_free(p);
	return t;
}

/* A file or, with FILE_FLAG_BACKUP_SEMANTICS, a folder held open; the handle is its descriptor */
void *CreateFile(const mono_unichar2 *name, U access, U share, void *sa, U disp, U flags, void *tmpl)
{
	static const int d[] = { 0, O_CREAT | O_EXCL, O_CREAT | O_TRUNC, 0, O_CREAT, O_TRUNC };
	char *p = upath(name); struct stat st; int fd;
	int o = (access & 0xc0000000) == 0xc0000000 ? O_RDWR : access & 0x40000000 ? O_WRONLY : O_RDONLY;
	if ((flags & 0x02000000) && !stat(p, &st) && S_ISDIR(st.st_mode)) o = O_RDONLY;
	fd = open(p, o | (disp < 6 ? d[disp] : 0), 0666);
	mono_free(p);
	return (void *)(long)fd;
}
int CloseHandle(void *h) { return close((int)(long)h) == 0; }

/* The hardware address of an IPv4 address: a local interface's own, else the kernel's ARP table */
U SendARP(U dest, U src, unsigned char *mac, U *len)
{
	struct ifaddrs *ifs, *i, *j; char ip[64], hw[64]; U f, n = 0, b[6]; FILE *t;
	if (!getifaddrs(&ifs)) {
		for (i = ifs; i; i = i->ifa_next)
			if (i->ifa_addr && i->ifa_addr->sa_family == AF_INET && ((struct sockaddr_in *)i->ifa_addr)->sin_addr.s_addr == dest)
				for (j = ifs; j; j = j->ifa_next)
					if (!n && j->ifa_addr && j->ifa_addr->sa_family == AF_PACKET && !strcmp(i->ifa_name, j->ifa_name)) {
						struct sockaddr_ll *l = (struct sockaddr_ll *)j->ifa_addr;
						n = l->sll_halen < *len ? l->sll_halen : *len; memcpy(mac, l->sll_addr, n);
					}
		freeifaddrs(ifs);
	}
	if (!n && (t = fopen("/proc/net/arp", "r"))) {
		fscanf(t, "%*[^\n]");
		while (!n && fscanf(t, "%63s %*s %x %63s %*[^\n]", ip, &f, hw) == 3)
			if ((f & 2) && inet_addr(ip) == dest && sscanf(hw, "%x:%x:%x:%x:%x:%x", b, b + 1, b + 2, b + 3, b + 4, b + 5) == 6)
				for (; n < 6 && n < *len; n++) mac[n] = b[n];
		fclose(t);
	}
	*len = n;
	return n ? 0 : 67; /* ERROR_BAD_NET_NAME */
}

/* CSIDL_COMMON_MUSIC, CSIDL_COMMON_DOCUMENTS (the XDG folders of this user), CSIDL_PROGRAM_FILES */
int SHGetSpecialFolderPath(void *w, char *out, int csidl, int create)
{
	const char *h = getenv("HOME"); char p[260]; struct stat st;
	if (csidl == 53 || csidl == 46) snprintf(p, sizeof p, "%s/%s", h ? h : "", csidl == 53 ? "Music" : "Documents");
	else if (csidl == 38) strcpy(p, "/opt");
	else return 0;
	if (create) mkdir(p, 0777);
	if (stat(p, &st)) return 0;
	strcpy(out, p);
	return 1;
}
